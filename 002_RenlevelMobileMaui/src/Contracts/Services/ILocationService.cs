using Microsoft.Maui.Devices.Sensors;

namespace Renlevel.Mobile.Maui.Contracts.Services
{
    public interface ILocationService
    {
        /// <summary>
        /// Null when no location or address can be found.
        /// </summary>
        Task<Placemark> GetCurrentAddress();
    }
}
