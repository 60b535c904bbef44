/*
 * Progress indicator service: Show and Hide have empty bodies, so no indicator appears.
 */
using Renlevel.Mobile.Maui.Contracts.Services;

namespace Renlevel.Mobile.Maui.Services
{
    public class ProgressService : IProgressService
    {
        public void Show(string title = null, string message = null)
        {
        }

        public void Hide()
        {
        }
    }
}
