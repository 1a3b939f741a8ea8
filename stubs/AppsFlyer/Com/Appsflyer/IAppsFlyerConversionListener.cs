// Stand-in for the AppsFlyer SDK's com.appsflyer.AppsFlyerConversionListener (its Xamarin binding).
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Appsflyer
{
	public interface IAppsFlyerConversionListener : IJavaObject
	{
		void OnAppOpenAttribution (IDictionary<string, string> p0);
		void OnAttributionFailure (string p0);
		void OnConversionDataFail (string p0);
		void OnConversionDataSuccess (IDictionary<string, Java.Lang.Object> p0);
	}
}
