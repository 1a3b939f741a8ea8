/*
 * Declares the string keys used in ad revenue payloads, as C# constants that mirror static fields
 * of a Java class. Because they are const, their values are built into every caller, and reading
 * them makes no JNI call. The class is abstract and its constructor internal, so outside code can
 * neither create nor subclass it. A second, obsolete class marked as an error keeps the old
 * constants name from compiling.
 */
using System;
using Android.Runtime;

namespace Com.Appsflyer.Adrevenue.Adnetworks.Generic {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='Scheme']"
	[global::Android.Runtime.Register ("com/appsflyer/adrevenue/adnetworks/generic/Scheme", DoNotGenerateAcw=true)]
	public abstract class Scheme : global::Java.Lang.Object {

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='Scheme']/field[@name='AD_TYPE']"
		[Register ("AD_TYPE")]
		public const string AdType = "ad_type";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='Scheme']/field[@name='AD_UNIT']"
		[Register ("AD_UNIT")]
		public const string AdUnit = "ad_unit";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='Scheme']/field[@name='COUNTRY']"
		[Register ("COUNTRY")]
		public const string Country = "country";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='Scheme']/field[@name='ECPM_PAYLOAD']"
		[Register ("ECPM_PAYLOAD")]
		public const string EcpmPayload = "ecpm_payload";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='Scheme']/field[@name='EVENT_REVENUE']"
		[Register ("EVENT_REVENUE")]
		public const string EventRevenue = "event_revenue";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='Scheme']/field[@name='EVENT_REVENUE_CURRENCY']"
		[Register ("EVENT_REVENUE_CURRENCY")]
		public const string EventRevenueCurrency = "event_revenue_currency";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='Scheme']/field[@name='MEDIATION_NETWORK']"
		[Register ("MEDIATION_NETWORK")]
		public const string MediationNetwork = "mediation_network";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='Scheme']/field[@name='MONETIZATION_NETWORK']"
		[Register ("MONETIZATION_NETWORK")]
		public const string MonetizationNetwork = "monetization_network";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='Scheme']/field[@name='PLACEMENT']"
		[Register ("PLACEMENT")]
		public const string Placement = "placement";

		/// <summary>
		/// Internal and empty, so no outside code can derive from Scheme, and the abstract class
		/// never creates a Java object.
		/// </summary>
		internal Scheme ()
		{
		}
	}

	/// <summary>
	/// Marked obsolete with error set to true, so any use of SchemeConsts fails to compile. It
	/// points callers to Scheme, whose constants it inherits.
	/// </summary>
	[Register ("com/appsflyer/adrevenue/adnetworks/generic/Scheme", DoNotGenerateAcw=true)]
	[global::System.Obsolete ("Use the 'Scheme' type. This type will be removed in a future release.", true)]
	public abstract class SchemeConsts : Scheme {
		/// <summary>
		/// The private constructor means SchemeConsts cannot be instantiated or subclassed at all.
		/// </summary>
		private SchemeConsts ()
		{
		}
	}
}
