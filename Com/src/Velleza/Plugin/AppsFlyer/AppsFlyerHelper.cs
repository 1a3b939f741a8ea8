/*
 * Wraps the Android AppsFlyer SDK behind one shared helper that logs purchases, custom events and
 * ad revenue, and passes SDK callbacks on to plain C# delegates. Init must run first: it stores
 * the Application whose context the event methods use, and registers this object as both the
 * conversion listener and the request listener. Request results and attribution data come back
 * through the interface methods at the end, which forward to the public delegate fields.
 * LogAdRevenue reads fixed keys from a string dictionary and maps a mediation name through
 * GetMediationNetwork before handing everything to the ad revenue SDK.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Com.Appsflyer;
using Com.Appsflyer.Adrevenue;
using Com.Appsflyer.Adrevenue.Adnetworks.Generic;
using Com.Appsflyer.Attribution;
using Java.Lang;
using Java.Util;
using String = System.String;

namespace Velleza.Plugin.AppsFlyer;

public class AppsFlyerHelper : Java.Lang.Object, IAppsFlyerRequestListener, IAppsFlyerConversionListener
{
   /// <summary>
   /// Set these before Init, because a callback forwards only if its delegate is assigned when the
   /// SDK calls in.
   /// </summary>
   public Action<IDictionary<string, Java.Lang.Object>> OnConversionDataOk;
   public Action<IDictionary<string, string>> OnAppOpenAttributionOk;
   public Action<int, String> OnReqError;
   public Action OnReqSuccess;

   /// <summary>
   /// Stays null until Init; LogPurchase and LogCustomEvent dereference it.
   /// </summary>
   private Android.App.Application _application;

   private static AppsFlyerHelper _singleton;

   public static AppsFlyerHelper Singleton
   {
      get
      {
         if (_singleton == null)
         {
            _singleton = new AppsFlyerHelper();
         }
         return _singleton;
      }
   }

   public void Init(Android.App.Application application, string appId, bool isTest = false)
   {
      _application = application;
      // isTest only switches SDK debug logging; the same appId is used either way.
      AppsFlyerLib.Instance.SetDebugLog(isTest);
      AppsFlyerLib.Instance.Init(appId, this, application);
      AppsFlyerLib.Instance.Start(application, appId, this);
      
      // Initializes LowTouch implementation, which listens to impression level revenue events from the application
      // and sends them to AppsFlyer SDK.
      AppsFlyerAdRevenue.Initialize(
         new AppsFlyerAdRevenue.Builder(_application).Build()
      );
   }

   public void LogPurchase(string currency, float price, string productId, string purchaseType)
   {
      var eventValues = new Dictionary<string, Java.Lang.Object> {
         { "af_currency", currency },
         { "af_revenue", price },
         { "af_content_id", productId },
         { "af_content_type", purchaseType }
      };
      // Passing this as the listener reports the outcome through OnSuccess or OnError.
      AppsFlyerLib.Instance.LogEvent(_application.ApplicationContext, "af_purchase", eventValues, this);
   }

   public void LogCustomEvent(string eventName)
   {
      var eventValues = new Dictionary<string, Java.Lang.Object>();
      AppsFlyerLib.Instance.LogEvent(_application.ApplicationContext, eventName, eventValues, this);
   }

   public void SetCustomerUserId(string id)
   {
      AppsFlyerLib.Instance.SetCustomerUserId(id);
   }

   public MediationNetwork GetMediationNetwork(string mediationNetwork)
   {
      // Mediation network must match the following array: { "admob", "ironsource", "applovin", "fyber", "unityads", "chartBoost" }
      mediationNetwork = mediationNetwork.ToLowerInvariant();
      switch (mediationNetwork)
      {
         case "admob":
            return MediationNetwork.Googleadmob;
         case "ironsource":
            return MediationNetwork.Ironsource;
         case "applovin":
            return MediationNetwork.Applovinmax;
         case "fyber":
            return MediationNetwork.Fyber;
         case "unityads":
            return MediationNetwork.Unity;
         case "chartboost":
            return MediationNetwork.Chartboost;
         default:
            // Unknown names yield null, which LogAdRevenue treats as a signal to log nothing.
            return null;
      }
   }

   public void LogAdRevenue(Dictionary<string, string> @params, double revenue, string mediationNetwork)
   {
      var revenueDouble = (Java.Lang.Double)revenue;
      var mediationNetworkEnum = GetMediationNetwork(mediationNetwork);
      // This check runs before any @params lookup, so an unknown network returns without needing
      // the dictionary keys.
      if (mediationNetworkEnum == null)
      {
         return;
      }
      // Every key read here, plus Currency and AdNetwork, must be present or the indexer throws
      // KeyNotFoundException.
      Dictionary<string, string> additionalParameters = new Dictionary<string, string>
      {
         {"country", @params["Country"]},
         {"ad_unit", @params["AdUnit"]},
         {"ad_type", @params["AdType"]},
         {"placement", @params["Placement"]},
         {"ecpm_payload", @params["ECpm"]}
      };
      // An empty or null code falls back to the US locale currency; any other value must be a code
      // Currency.GetInstance accepts.
      Currency currency = string.IsNullOrEmpty(@params["Currency"]) ? Currency.GetInstance(Locale.Us) : Currency.GetInstance(@params["Currency"]);
      AppsFlyerAdRevenue.LogAdRevenue(
         @params["AdNetwork"],
         mediationNetworkEnum,
         currency,
         revenueDouble,
         additionalParameters
         );
   }

   #region Implements Com.Appsflyer.Attribution.AppsFlyerRequestListener

   public void OnError(int p0, String p1)
   {
      OnReqError?.Invoke(p0, p1);
   }

   public void OnSuccess()
   {
      OnReqSuccess?.Invoke();
   }

   #endregion

   #region Implements Com.Appsflyer.AppsFlyerConversionListener

   public void OnAppOpenAttribution(IDictionary<string, string> p0)
   {
      OnAppOpenAttributionOk?.Invoke(p0);
   }

   /// <summary>
   /// Attribution and conversion failures are not forwarded to any delegate.
   /// </summary>
   public void OnAttributionFailure(string p0) { }

   public void OnConversionDataFail(string p0) { }

   public void OnConversionDataSuccess(IDictionary<string, Java.Lang.Object> conversionDataMap)
   {
      OnConversionDataOk?.Invoke(conversionDataMap);
   }

   #endregion
}
