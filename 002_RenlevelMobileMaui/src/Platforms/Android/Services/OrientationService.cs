/*
 * Locks the screen orientation on Android by setting the requested orientation of the activity
 * that is currently in front.
 */
using Android.App;
using Android.Content.PM;
using Microsoft.Maui.ApplicationModel;
using Renlevel.Mobile.Maui.Contracts.Services;

namespace Renlevel.Mobile.Maui.Platforms.Android.Services
{
    public class OrientationService : IOrientationService
    {
        public void ForceLandscape()
        {
            // CurrentActivity can be null, for example before an activity is attached; each method
            // then does nothing instead of throwing.
            var activity = Platform.CurrentActivity;
            if (activity != null)
            {
                activity.RequestedOrientation = ScreenOrientation.Landscape;
            }
        }

        public void ForcePortrait()
        {
            var activity = Platform.CurrentActivity;
            if (activity != null)
            {
                activity.RequestedOrientation = ScreenOrientation.Portrait;
            }
        }
    }
}
