/*
 * Contract that places a phone call to a number given as text.
 */
namespace Renlevel.Mobile.Maui.Contracts.Services
{
    public interface IDialerService
    {
        void MakeCall(string number);
    }
}
