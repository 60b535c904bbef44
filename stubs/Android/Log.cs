// Stands in for Android.Util.Log (Mono.Android bindings): Debug writes to the debug output.
namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            System.Diagnostics.Debug.WriteLine($"{tag}: {msg}");
            return 0;
        }
    }
}
