// Stand-in for Android's android.content.Context (Mono.Android binding): system services and settings.
using System.Collections.Generic;

namespace Android.Content
{
	public partial class Context
	{
		public const string WifiService = "wifi";

		/// <summary>The device's services by name; each stand-in registers its own.</summary>
		public static readonly Dictionary<string, object> SystemServices = new Dictionary<string, object> {
			{ WifiService, new Android.Net.Wifi.WifiManager() }
		};

		public ContentResolver ContentResolver { get; } = new ContentResolver();

		public object GetSystemService(string name) {
			object service;
			return SystemServices.TryGetValue(name, out service) ? service : null;
		}
	}

	public class ContentResolver : Java.Lang.Object
	{
	}
}
