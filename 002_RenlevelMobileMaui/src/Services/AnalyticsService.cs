using Renlevel.Mobile.Maui.Contracts.Services;
using static Renlevel.Mobile.MauiCore.Enums.MenuEnums;

namespace Renlevel.Mobile.Maui.Services
{
    /// <summary>
    /// TrackScreen has an empty body, so screen views are not recorded anywhere.
    /// </summary>
    public class AnalyticsService : IAnalyticsService
    {
        public void TrackScreen(PageEnum screen)
        {
        }
    }
}
