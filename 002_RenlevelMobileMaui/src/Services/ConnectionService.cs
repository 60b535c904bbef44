/*
 * Reports the device as online only when MAUI connectivity shows full internet access.
 */
using Microsoft.Maui.Networking;

namespace Renlevel.Mobile.Maui.Services
{
    public class ConnectionService : Renlevel.Mobile.MauiCore.Contracts.Services.IConnectionService
    {
        public bool CheckOnline()
        {
            // Local, constrained, unknown and no access all return false.
            return Connectivity.Current.NetworkAccess == NetworkAccess.Internet;
        }
    }
}
