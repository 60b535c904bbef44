/*
 * Contract with one check: whether Apple Pay is enabled, as a bool.
 */
namespace Renlevel.Mobile.Maui.Contracts.Services
{
    public interface IApplePayService
    {
        bool IsEnabled();
    }
}
