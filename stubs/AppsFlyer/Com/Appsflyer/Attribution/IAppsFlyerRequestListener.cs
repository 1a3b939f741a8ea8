// Stand-in for the AppsFlyer SDK's com.appsflyer.attribution.AppsFlyerRequestListener (its Xamarin binding).
using Android.Runtime;

namespace Com.Appsflyer.Attribution
{
	public interface IAppsFlyerRequestListener : IJavaObject
	{
		void OnError (int p0, string p1);
		void OnSuccess ();
	}
}
