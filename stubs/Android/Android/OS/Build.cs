// Stand-in for android.os.Build (Mono.Android binding): what the stand-in device reports about itself, and the build fields of the host.
using System;
using System.Runtime.InteropServices;

namespace Android.OS
{
    public static class Build
    {
        public static string Serial = "unknown";
        public static string Board = "standin", Brand = "standin", Device = "standin", Display = "standin", Id = "standin";
        public static string Manufacturer = "standin", Model = "standin", Product = "standin", Tags = "release-keys", Type = "user";
        public static string CpuAbi = RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant();
        public static string Host = Environment.MachineName, User = Environment.UserName;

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
