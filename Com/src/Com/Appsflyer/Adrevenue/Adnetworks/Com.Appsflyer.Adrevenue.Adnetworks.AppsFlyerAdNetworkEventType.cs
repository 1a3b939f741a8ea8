/*
 * Wraps a Java enum of ad event kinds, exposing each Java constant as a static property that reads
 * the matching static field over JNI. It also exposes the enum's valueOf and values methods. All
 * members share the static _members table, which caches field and method IDs after their first
 * lookup. Instances are never built in managed code. The internal constructor only wraps
 * references that JNI hands back, so each wrapper stands for one of the Java constants.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Appsflyer.Adrevenue.Adnetworks {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AppsFlyerAdNetworkEventType']"
	[global::Android.Runtime.Register ("com/appsflyer/adrevenue/adnetworks/AppsFlyerAdNetworkEventType", DoNotGenerateAcw=true)]
	public sealed class AppsFlyerAdNetworkEventType : global::Java.Lang.Enum {
		/// <summary>
		/// The JNI class name must match the Java enum exactly. Every field and method ID string in
		/// this class is resolved against it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/appsflyer/adrevenue/adnetworks/AppsFlyerAdNetworkEventType", typeof (AppsFlyerAdNetworkEventType));

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AppsFlyerAdNetworkEventType']/field[@name='APP_OPEN']"
		[Register ("APP_OPEN")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.AppsFlyerAdNetworkEventType AppOpen {
			get {
				// Java constant names here are upper-case with underscores, such as APP_OPEN. The
				// C# property AppOpen is just a managed alias; only this string is used for the
				// lookup.
				const string __id = "APP_OPEN.Lcom/appsflyer/adrevenue/adnetworks/AppsFlyerAdNetworkEventType;";
				// The local reference from GetObjectValue is passed with TransferLocalRef, so
				// GetObject owns it and releases it once the wrapper exists.
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.AppsFlyerAdNetworkEventType> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AppsFlyerAdNetworkEventType']/field[@name='BANNER']"
		[Register ("BANNER")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.AppsFlyerAdNetworkEventType Banner {
			get {
				// Reads the BANNER static field on every access. Hold on to the result if a hot
				// loop needs the same constant many times.
				const string __id = "BANNER.Lcom/appsflyer/adrevenue/adnetworks/AppsFlyerAdNetworkEventType;";
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.AppsFlyerAdNetworkEventType> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AppsFlyerAdNetworkEventType']/field[@name='INTERSTITIAL']"
		[Register ("INTERSTITIAL")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.AppsFlyerAdNetworkEventType Interstitial {
			get {
				// The ID pairs the field name with the enum's own type signature. Both must agree
				// with the Java declaration, or the read throws.
				const string __id = "INTERSTITIAL.Lcom/appsflyer/adrevenue/adnetworks/AppsFlyerAdNetworkEventType;";
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.AppsFlyerAdNetworkEventType> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AppsFlyerAdNetworkEventType']/field[@name='NATIVE']"
		[Register ("NATIVE")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.AppsFlyerAdNetworkEventType Native {
			get {
				// Same lookup pattern as the properties above. A missing Java field is reported
				// only when this getter first runs.
				const string __id = "NATIVE.Lcom/appsflyer/adrevenue/adnetworks/AppsFlyerAdNetworkEventType;";
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.AppsFlyerAdNetworkEventType> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AppsFlyerAdNetworkEventType']/field[@name='REWARDED']"
		[Register ("REWARDED")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.AppsFlyerAdNetworkEventType Rewarded {
			get {
				// The last constant bound here. The Java enum may declare others, which are
				// reachable through Values or ValueOf.
				const string __id = "REWARDED.Lcom/appsflyer/adrevenue/adnetworks/AppsFlyerAdNetworkEventType;";
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.AppsFlyerAdNetworkEventType> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		/// <summary>
		/// Raw jclass handle for other code in this assembly. It belongs to _members and must not
		/// be released by callers.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Lets base-class JNI calls on an instance use this class's cached IDs rather than a
			// separate table.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// Together with ThresholdType, lets the base class decide whether an instance's type
			// matches this binding exactly, which selects non-virtual or virtual JNI calls.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Called by the runtime when wrapping a Java constant. It is internal so that no outside
		/// code can create enum values.
		/// </summary>
		internal AppsFlyerAdNetworkEventType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AppsFlyerAdNetworkEventType']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/appsflyer/adrevenue/adnetworks/AppsFlyerAdNetworkEventType;", "")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static unsafe global::Com.Appsflyer.Adrevenue.Adnetworks.AppsFlyerAdNetworkEventType ValueOf (string name)
		{
			// The Java copy of name is a local reference owned here and deleted in the finally
			// block.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				// A single stack slot holds the string handle for the one-argument valueOf call.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				// Java matching is exact and case-sensitive. ValueOf("BANNER") returns the Banner
				// constant, while ValueOf("Banner") makes Java throw IllegalArgumentException,
				// which surfaces as a managed exception.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/appsflyer/adrevenue/adnetworks/AppsFlyerAdNetworkEventType;", __args);
				// The result reference is transferred to GetObject, which releases it after
				// wrapping.
				return global::Java.Lang.Object.GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.AppsFlyerAdNetworkEventType> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Always frees the string reference, even when valueOf throws.
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AppsFlyerAdNetworkEventType']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/appsflyer/adrevenue/adnetworks/AppsFlyerAdNetworkEventType;", "")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5306:Enum[] Escape Enum must be non-final", Justification = "[XA0119] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this value as final, but the Java type is not final.")]
		public static unsafe global::Com.Appsflyer.Adrevenue.Adnetworks.AppsFlyerAdNetworkEventType[] Values ()
		{
			const string __id = "values.()[Lcom/appsflyer/adrevenue/adnetworks/AppsFlyerAdNetworkEventType;";
			// A static call with no arguments, so no argument buffer is allocated.
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			// Copies the fresh Java array into a managed array of wrappers and releases the Java
			// array reference. Element order follows the Java declaration order of the constants.
			return (global::Com.Appsflyer.Adrevenue.Adnetworks.AppsFlyerAdNetworkEventType[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Appsflyer.Adrevenue.Adnetworks.AppsFlyerAdNetworkEventType));
		}
	}
}
