using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Runtime;
using Com.Appsflyer;
using Com.Appsflyer.Adrevenue;
using Com.Appsflyer.Adrevenue.Adnetworks;
using Com.Appsflyer.Adrevenue.Adnetworks.Generic;
using Java.Interop;
using Velleza.Plugin.AppsFlyer;
using Xunit;

namespace Tests.Com
{
	// One class: the stand-in SDK is process-wide, so these run one at a time.
	public class AppsFlyerHelperTests
	{
		/// <summary>
		/// One Application for every test, and AppsFlyerAdRevenue keeps the one it was initialized
		/// with.
		/// </summary>
		static readonly Application app = new Application ();

		[Fact]
		public void InitStartsTheSdkAndRoutesItsAnswers ()
		{
			var h = new AppsFlyerHelper ();
			var got = new List<string> ();
			h.OnReqSuccess = () => got.Add ("ok");
			h.OnConversionDataOk = d => got.Add ("conv " + d ["dev_key"]);
			h.OnAppOpenAttributionOk = d => got.Add ("open " + d ["c"]);
			// The third argument turns on the SDK's debug log.
			h.Init (app, "key1", true);
			// Opening a deep link makes the SDK deliver its answers in order: request success,
			// conversion data with the dev key, then attribution with the link's c parameter.
			AppsFlyerLib.Instance.OpenDeepLink ("calrario://open?c=spring");
			Assert.Equal (new [] { "ok", "conv key1", "open spring" }, got);
			Assert.True (AppsFlyerLib.Instance.DebugLog);
			Assert.Same (app, AppsFlyerAdRevenue.Current.Application);

			// A start without a key reaches OnReqError; unassigned callbacks are skipped.
			var bad = new AppsFlyerHelper ();
			int? error = null;
			bad.OnReqError = (code, msg) => error = code;
			// An empty key makes the SDK answer with ErrorNoDevKey, and with no success or
			// conversion callbacks assigned, only the error is seen.
			bad.Init (app, "", false);
			AppsFlyerLib.Instance.OpenDeepLink ("calrario://open");
			Assert.Equal (AppsFlyerLib.ErrorNoDevKey, error);
		}

		[Fact]
		public void EventsAndUserIdReachTheSdk ()
		{
			var h = new AppsFlyerHelper ();
			var ok = 0;
			h.OnReqSuccess = () => ok++;
			h.Init (app, "key2");
			h.LogPurchase ("EUR", 4.5f, "chips_100", "inapp");
			var purchase = AppsFlyerLib.Instance.Events.Last ();
			h.LogCustomEvent ("level_up");
			Assert.Equal ("af_purchase", purchase.Name);
			// LogPurchase maps currency, revenue, content id and content type to the af_ keys,
			// with the float revenue stored as a double.
			Assert.Equal (new Dictionary<string, object> { { "af_currency", "EUR" }, { "af_revenue", 4.5 }, { "af_content_id", "chips_100" }, { "af_content_type", "inapp" } }, purchase.Values);
			Assert.Equal ("level_up", AppsFlyerLib.Instance.Events.Last ().Name);
			Assert.Empty (AppsFlyerLib.Instance.Events.Last ().Values);
			// Three successes: one for the start and one for each of the two events.
			Assert.Equal (3, ok);
			h.SetCustomerUserId ("u7");
			Assert.Equal ("u7", AppsFlyerLib.Instance.CustomerUserId);
		}

		[Fact]
		public void AdRevenueMapsTheNetworkAndFallsBackToUsDollars ()
		{
			var h = new AppsFlyerHelper ();
			h.Init (app, "key3");
			// Matching ignores case, so each spelling here maps to its network.
			Assert.Equal (new [] { MediationNetwork.Googleadmob, MediationNetwork.Ironsource, MediationNetwork.Applovinmax, MediationNetwork.Fyber, MediationNetwork.Unity, MediationNetwork.Chartboost },
				new [] { "AdMob", "ironSource", "APPLOVIN", "fyber", "UnityAds", "chartBoost" }.Select (h.GetMediationNetwork));
			var p = new Dictionary<string, string> { { "Country", "TR" }, { "AdUnit", "u1" }, { "AdType", "banner" }, { "Placement", "lobby" }, { "ECpm", "1.5" }, { "Currency", "EUR" }, { "AdNetwork", "admob" } };
			// The logged revenue carries the raw network name, the mapped network, the currency
			// and the amount. Its parameter keys are renamed to lower case with underscores, and
			// the Currency and AdNetwork entries are not passed on.
			h.LogAdRevenue (p, 0.25, "admob");
			Assert.Equal (new AppsFlyerAdRevenue.Revenue ("admob", "googleadmob", "EUR", 0.25, null), AppsFlyerAdRevenue.Logged.Last () with { Parameters = null });
			Assert.Equal (new Dictionary<string, string> { { "country", "TR" }, { "ad_unit", "u1" }, { "ad_type", "banner" }, { "placement", "lobby" }, { "ecpm_payload", "1.5" } }, AppsFlyerAdRevenue.Logged.Last ().Parameters);
			// An empty currency falls back to USD.
			p ["Currency"] = "";
			h.LogAdRevenue (p, 0.25, "ironsource");
			Assert.Equal ("USD", AppsFlyerAdRevenue.Logged.Last ().Currency);
			// A network name with no mapping logs nothing, so the count stays the same.
			var count = AppsFlyerAdRevenue.Logged.Count;
			h.LogAdRevenue (p, 0.25, "somenet");
			Assert.Equal (count, AppsFlyerAdRevenue.Logged.Count);
		}

		[Fact]
		public void BindingClassesResolveInTheJavaVm ()
		{
			var all = MediationNetwork.Values ();
			// There are thirteen values, with Admost first.
			Assert.Equal (13, all.Length);
			Assert.Same (MediationNetwork.Admost, all [0]);
			Assert.Same (MediationNetwork.Yandex, MediationNetwork.ValueOf ("Yandex"));
			// ValueOf is case-sensitive and throws a Java Throwable for a name that differs only
			// in case.
			Assert.Throws<Java.Lang.Throwable> (() => MediationNetwork.ValueOf ("yandex"));
			Assert.Equal (new [] { AFPayload.AdUnitId, AFPayload.AfCurrency, AFPayload.AfRevenue, AFPayload.Network, AFPayload.Precision }, AFPayload.Values ());
			Assert.Same (AppsFlyerAdNetworkEventType.Rewarded, AppsFlyerAdNetworkEventType.ValueOf ("REWARDED"));

			// The wrapper's handle resolves to the Java class of AFWrapper.
			Assert.Equal ("com/appsflyer/adrevenue/adnetworks/AFWrapper", JNIEnv.GetClassNameFromInstance (new AFWrapper ().Handle));
			// Event records the ad type, the payload keyed by af_revenue and the action.
			AFWrapper.Event ("banner", new Dictionary<string, Java.Lang.Object> { { AFPayload.AfRevenue.ToString (), 0.5 } }, "impression");
			var e = AppsFlyerAdRevenue.WrapperEvents.Last ();
			Assert.Equal (("banner", 0.5, "impression"), (e.AdType, e.Payload ["af_revenue"], e.Action));

			// The invoker wraps only objects of the Scheme interface.
			Assert.Throws<InvalidCastException> (() => Java.Lang.Object.GetObject<IScheme> (JNIEnv.NewString ("x"), JniHandleOwnership.TransferLocalRef));
			// A class defined at runtime as implementing Scheme can be wrapped as IScheme, and the
			// using statement disposes the wrapper.
			var impl = JavaVM.DefineClass ("test/SchemeImpl", JavaVM.FindClass ("com/appsflyer/adrevenue/adnetworks/generic/Scheme"));
			using var scheme = Java.Lang.Object.GetObject<IScheme> (JavaVM.NewRef (new JavaObject (impl)), JniHandleOwnership.TransferLocalRef);
			Assert.Equal ("test/SchemeImpl", JNIEnv.GetClassNameFromInstance (scheme.Handle));
		}

		[Fact]
		public void NetworkNamesMatchInATurkishCulture ()
		{
			// The test thread's culture is restored in the finally block so that other tests keep
			// their own.
			var culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo ("tr-TR");
			try {
				Assert.Equal (new [] { MediationNetwork.Ironsource, MediationNetwork.Unity }, new [] { "IronSource", "UNITYADS" }.Select (new AppsFlyerHelper ().GetMediationNetwork));
			} finally {
				CultureInfo.CurrentCulture = culture;
			}
		}
	}
}
