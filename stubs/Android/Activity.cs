// Stands in for Android.App.Activity and Android.App.ActivityAttribute (Mono.Android bindings):
// only the members MainActivity.cs and OrientationService.cs use.
namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public global::Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public global::Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity
    {
        public global::Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; }
    }
}
