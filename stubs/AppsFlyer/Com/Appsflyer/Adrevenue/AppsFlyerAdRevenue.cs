// Stand-in for the AppsFlyer ad-revenue SDK's com.appsflyer.adrevenue.AppsFlyerAdRevenue (its Xamarin binding):
// records and prints what each call is given.
using System.Collections;
using System.Collections.Generic;
using Java.Interop;

namespace Com.Appsflyer.Adrevenue
{
	/// <summary>
	/// Sends nothing anywhere, unlike the AppsFlyer ad-revenue SDK, which reports revenue to
	/// AppsFlyer: LogAdRevenue and WrapperEvent only append to the static Logged and WrapperEvents
	/// lists, and Initialize only keeps the instance in Current.
	/// </summary>
	public class AppsFlyerAdRevenue : Java.Lang.Object
	{
		public sealed record Revenue (string MonetizationNetwork, string MediationNetwork, string Currency, double Amount, IDictionary<string, string> Parameters);

		AppsFlyerAdRevenue (Android.App.Application application)
		{
			Application = application;
		}

		public Android.App.Application Application { get; }
		public static AppsFlyerAdRevenue Current { get; private set; }
		public static List<Revenue> Logged { get; } = new List<Revenue> ();
		// Each AFWrapper.event call: ad type, the Java payload map and the action name.
		public static List<(string AdType, IDictionary Payload, string Action)> WrapperEvents { get; } = new List<(string, IDictionary, string)> ();

		public static void Initialize (AppsFlyerAdRevenue adRevenue)
		{
			Current = adRevenue;
			AppsFlyerLib.Print ("AppsFlyerAdRevenue.Initialize(built for " + adRevenue.Application?.GetType ().Name + ")");
		}

		// mediationNetwork is the binding's MediationNetwork; its Java constant's name is recorded.
		public static void LogAdRevenue (string monetizationNetwork, Java.Lang.Enum mediationNetwork, Java.Util.Currency currency, Java.Lang.Double revenue, IDictionary<string, string> nonMandatory)
		{
			var r = new Revenue (monetizationNetwork, mediationNetwork.ToString (), currency.CurrencyCode, (double) JavaVM.ToJava (revenue), nonMandatory);
			Logged.Add (r);
			AppsFlyerLib.Print ($"AppsFlyerAdRevenue.LogAdRevenue(\"{r.MonetizationNetwork}\", {r.MediationNetwork}, {r.Currency}, {JavaVM.ToString (r.Amount)}, {JavaVM.ToString (nonMandatory)})");
		}

		internal static void WrapperEvent (string adType, IDictionary payload, string action)
		{
			WrapperEvents.Add ((adType, payload, action));
			AppsFlyerLib.Print ($"AFWrapper.event(\"{adType}\", {JavaVM.ToString (payload)}, \"{action}\")");
		}

		public sealed class Builder
		{
			readonly Android.App.Application application;

			public Builder (Android.App.Application application)
			{
				this.application = application;
			}

			public AppsFlyerAdRevenue Build () => new AppsFlyerAdRevenue (application);
		}
	}
}
