// Stand-in for android.os.Build: what the stand-in device reports about itself.
namespace Android.OS
{
    public static partial class Build
    {
        public static class VERSION
        {
            /// <summary>The stand-in device runs API 29 (Android 10).</summary>
            public static BuildVersionCodes SdkInt { get; } = BuildVersionCodes.Q;
        }
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        Q = 29,
    }
}
