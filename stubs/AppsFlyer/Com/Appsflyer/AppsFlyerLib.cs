// Stand-in for the AppsFlyer SDK's com.appsflyer.AppsFlyerLib (its Xamarin binding): an attribution service that
// records and prints what each call is given and answers through the listener the caller hands in.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Com.Appsflyer.Attribution;
using Java.Interop;

namespace Com.Appsflyer
{
	public class AppsFlyerLib : Java.Lang.Object
	{
		public const int ErrorNoDevKey = 1;

		public static AppsFlyerLib Instance { get; } = new AppsFlyerLib ();

		IAppsFlyerConversionListener conversionListener;
		int starts;

		public bool DebugLog { get; private set; }
		public string DevKey { get; private set; }
		public string CustomerUserId { get; private set; }
		// Each logged event: its name and the Java values of its event values.
		public List<(string Name, Dictionary<string, object> Values)> Events { get; } = new List<(string, Dictionary<string, object>)> ();

		internal static void Print (string line) => Console.WriteLine ("[AppsFlyer SDK] " + line);

		public void SetDebugLog (bool enabled)
		{
			DebugLog = enabled;
			Print ($"SetDebugLog({enabled})");
		}

		public AppsFlyerLib Init (string devKey, IAppsFlyerConversionListener listener, Context context)
		{
			DevKey = devKey;
			conversionListener = listener;
			Print ($"Init(devKey=\"{devKey}\", conversion listener {listener?.GetType ().Name ?? "none"})");
			return this;
		}

		// A start with a dev key succeeds and then delivers the conversion data of this launch.
		public void Start (Context context, string devKey, IAppsFlyerRequestListener listener)
		{
			Print ($"Start(devKey=\"{devKey}\", request listener {listener?.GetType ().Name ?? "none"})");
			if (string.IsNullOrEmpty (devKey)) {
				listener?.OnError (ErrorNoDevKey, "dev key is missing");
				conversionListener?.OnConversionDataFail ("dev key is missing");
				return;
			}
			starts++;
			listener?.OnSuccess ();
			conversionListener?.OnConversionDataSuccess (new Dictionary<string, Java.Lang.Object> {
				{ "dev_key", devKey },
				{ "customer_user_id", CustomerUserId },
				{ "is_first_launch", starts == 1 ? "true" : "false" },
			});
		}

		public void LogEvent (Context context, string eventName, IDictionary<string, Java.Lang.Object> eventValues, IAppsFlyerRequestListener listener)
		{
			var values = eventValues.ToDictionary (e => e.Key, e => JavaVM.ToJava (e.Value));
			Events.Add ((eventName, values));
			Print ($"LogEvent(\"{eventName}\", {JavaVM.ToString (values)})");
			if (string.IsNullOrEmpty (DevKey))
				listener?.OnError (ErrorNoDevKey, "dev key is missing");
			else
				listener?.OnSuccess ();
		}

		public void SetCustomerUserId (string id)
		{
			CustomerUserId = id;
			Print ($"SetCustomerUserId(\"{id}\")");
		}

		// The host's trigger: the app was opened from a deep link. Its attribution is the link and its query parameters.
		public void OpenDeepLink (string link)
		{
			Print ($"OpenDeepLink(\"{link}\")");
			if (!Uri.TryCreate (link, UriKind.Absolute, out var uri)) {
				conversionListener?.OnAttributionFailure ("not a link: " + link);
				return;
			}
			var data = new Dictionary<string, string> { { "link", link } };
			foreach (var pair in uri.Query.TrimStart ('?').Split ('&', StringSplitOptions.RemoveEmptyEntries).Select (p => p.Split ('=', 2)))
				data [Uri.UnescapeDataString (pair [0])] = pair.Length > 1 ? Uri.UnescapeDataString (pair [1]) : "";
			conversionListener?.OnAppOpenAttribution (data);
		}
	}
}
