// Stand-in for Android's android.provider.Settings (Mono.Android binding): the device's secure settings.
using System.Collections.Generic;
using Android.Content;

namespace Android.Provider
{
	public static class Settings
	{
		public static class Secure
		{
			public const string AndroidId = "android_id";

			/// <summary>The device's values by name; the stand-in device (or a test) fills them.</summary>
			public static readonly Dictionary<string, string> Values = new Dictionary<string, string>();

			public static string GetString(ContentResolver resolver, string name) {
				string value;
				return Values.TryGetValue(name, out value) ? value : null;
			}
		}
	}
}
