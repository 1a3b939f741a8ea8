// The host app's part: it creates the Application, initializes the plug-in and logs what a game logs.
// The stand-in SDK prints each call it is handed ("[AppsFlyer SDK] ..."); the callbacks print what reaches the app.
using System;
using System.Collections.Generic;
using Com.Appsflyer;
using Java.Interop;
using Velleza.Plugin.AppsFlyer;

var app = new Android.App.Application ();
var af = AppsFlyerHelper.Singleton;
af.OnReqSuccess = () => Console.WriteLine ("  callback OnReqSuccess");
af.OnReqError = (code, message) => Console.WriteLine ($"  callback OnReqError({code}, {message})");
af.OnConversionDataOk = data => Console.WriteLine ("  callback OnConversionDataOk " + JavaVM.ToString (data));
af.OnAppOpenAttributionOk = data => Console.WriteLine ("  callback OnAppOpenAttributionOk " + JavaVM.ToString (data));

af.Init (app, "example-dev-key", isTest: true);
AppsFlyerLib.Instance.OpenDeepLink ("calrario://table?invite=42");
af.SetCustomerUserId ("player-1001");
af.LogPurchase ("EUR", 1.5f, "chips_5000", "inapp");
af.LogCustomEvent ("tutorial_done");
var ad = new Dictionary<string, string> {
	{ "Country", "TR" }, { "AdUnit", "lobby-banner" }, { "AdType", "banner" }, { "Placement", "lobby" },
	{ "ECpm", "2.5" }, { "Currency", "" }, { "AdNetwork", "admob" },
};
af.LogAdRevenue (ad, 0.0025, "AdMob");
Console.WriteLine ("LogAdRevenue with mediation network \"mopub\" (unknown, so dropped):");
af.LogAdRevenue (ad, 0.0025, "mopub");
