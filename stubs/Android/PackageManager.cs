// Stands in for the Android.Content.PM enums of the Mono.Android bindings (values are Android's
// constants); only the members the app uses.
namespace Android.Content.PM
{
    public enum LaunchMode
    {
        SingleTop = 1
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
        Density = 0x1000
    }

    public enum ScreenOrientation
    {
        Landscape = 0,
        Portrait = 1
    }
}
