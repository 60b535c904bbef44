/*
 * Contract to show a progress indicator, with an optional title and message, then hide it.
 */
namespace Renlevel.Mobile.Maui.Contracts.Services
{
    public interface IProgressService
    {
        void Show(string title = null, string message = null);

        void Hide();
    }
}
