namespace Renlevel.Mobile.Maui.Contracts.Services
{
    public interface IAppInfoService
    {
        string AppVersion { get; }

        /// <summary>
        /// Local authentication the device offers: 2 Touch ID, 3 Face ID, 0 none.
        /// </summary>
        int GetLocalAuthType { get; }
    }
}
