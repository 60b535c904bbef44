/*
 * Base URLs for the Google Play Store; an app id is appended to each. The market scheme opens the
 * store app, and the https form opens the web page.
 */
namespace Renlevel.Mobile.Maui.Platforms.Android.Constants
{
    public class Urls
    {
        public Urls()
        {
        }

        public static string googlePlayAppUrlBase = "market://details?id=";
        public static string googlePlayWebUrlBase = "https://play.google.com/store/apps/details?id=";
    }
}
