using Renlevel.Mobile.Maui.Contracts.Services;
using Microsoft.Maui.ApplicationModel;
using Renlevel.Mobile.Model.Enums;

namespace Renlevel.Mobile.Maui.Platforms.Android.Services
{
    /// <summary>
    /// Android app information: the version string, or an empty string when none is available, and
    /// a local authentication type that is always reported as None.
    /// </summary>
    public class AppInfoService : IAppInfoService
    {
        public string AppVersion => AppInfo.VersionString ?? "";

        public int GetLocalAuthType => (int)LocalAuthTypeEnum.None;
    }
}
