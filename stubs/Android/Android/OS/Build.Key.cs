// Stand-in for Android's android.os.Build (Mono.Android binding): the build fields of the host.
using System;
using System.Runtime.InteropServices;

namespace Android.OS
{
	public static partial class Build
	{
		public static string Serial = "unknown";
		public static string Board = "standin", Brand = "standin", Device = "standin", Display = "standin", Id = "standin";
		public static string Manufacturer = "standin", Model = "standin", Product = "standin", Tags = "release-keys", Type = "user";
		public static string CpuAbi = RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant();
		public static string Host = Environment.MachineName, User = Environment.UserName;
	}
}
