// Stands in for Platform.CurrentActivity of Microsoft.Maui.ApplicationModel.Platform on Android.
// Declared in the namespace that encloses the app's Android services, so it is found before the
// (empty) net10.0 Essentials Platform class. No activity runs here, so it is null.
namespace Renlevel.Mobile.Maui.Platforms.Android
{
    public static class Platform
    {
        public static global::Android.App.Activity CurrentActivity => null;
    }
}
