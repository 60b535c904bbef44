/*
 * Contract that records a screen view, identified by a PageEnum value.
 */
using static Renlevel.Mobile.MauiCore.Enums.MenuEnums;

namespace Renlevel.Mobile.Maui.Contracts.Services
{
    public interface IAnalyticsService
    {
        void TrackScreen(PageEnum screen);
    }
}
