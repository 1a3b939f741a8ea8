/*
 * Maps the constants of a Java enum of mediation networks onto managed static properties. Each
 * property reads a static field of that enum over JNI. ValueOf and Values call the enum's static
 * methods the same way. Field and method IDs are resolved by strings of the form
 * name-dot-signature through the shared _members table, which caches each ID after its first use.
 * The Java field names mix capitalisation, so each string must keep the Java spelling even where
 * the C# property name differs.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Appsflyer.Adrevenue.Adnetworks.Generic {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='MediationNetwork']"
	[global::Android.Runtime.Register ("com/appsflyer/adrevenue/adnetworks/generic/MediationNetwork", DoNotGenerateAcw=true)]
	public sealed class MediationNetwork : global::Java.Lang.Enum {
		/// <summary>
		/// Binds the managed type to the Java enum in the generic subpackage. If this name and the
		/// Java class disagree, every lookup below fails.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/appsflyer/adrevenue/adnetworks/generic/MediationNetwork", typeof (MediationNetwork));

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='MediationNetwork']/field[@name='Admost']"
		[Register ("Admost")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork Admost {
			get {
				// This Java field name starts with a capital letter, unlike several below. The
				// string must keep the exact Java spelling, because field lookup is
				// case-sensitive.
				const string __id = "Admost.Lcom/appsflyer/adrevenue/adnetworks/generic/MediationNetwork;";
				// The local reference from the static field read is handed to GetObject with
				// TransferLocalRef, so it is released once the wrapper is built.
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='MediationNetwork']/field[@name='applovinmax']"
		[Register ("applovinmax")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork Applovinmax {
			get {
				// Here the Java name is all lower-case while the C# name is capitalised. Only this
				// string is used for the lookup.
				const string __id = "applovinmax.Lcom/appsflyer/adrevenue/adnetworks/generic/MediationNetwork;";
				// Every read of the property repeats the JNI field read. Nothing is stored in a
				// managed field.
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='MediationNetwork']/field[@name='appodeal']"
		[Register ("appodeal")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork Appodeal {
			get {
				// The signature after the dot is the enum's own type, because each constant is an
				// instance of it.
				const string __id = "appodeal.Lcom/appsflyer/adrevenue/adnetworks/generic/MediationNetwork;";
				// A read fails with a managed exception if the Java enum no longer declares a
				// field of this name.
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='MediationNetwork']/field[@name='chartboost']"
		[Register ("chartboost")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork Chartboost {
			get {
				// Same pattern: the exact Java field name, then the enum's type signature.
				const string __id = "chartboost.Lcom/appsflyer/adrevenue/adnetworks/generic/MediationNetwork;";
				// Ownership of the returned local reference moves to GetObject, so this getter has
				// no cleanup of its own.
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='MediationNetwork']/field[@name='customMediation']"
		[Register ("customMediation")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork CustomMediation {
			get {
				// This field name is camelCase in Java and PascalCase in C#. Editing the property
				// name is harmless, but editing this string breaks the binding.
				const string __id = "customMediation.Lcom/appsflyer/adrevenue/adnetworks/generic/MediationNetwork;";
				// Reading this property and calling ValueOf("customMediation") both yield the same
				// Java constant.
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='MediationNetwork']/field[@name='directMonetizationNetwork']"
		[Register ("directMonetizationNetwork")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork DirectMonetizationNetwork {
			get {
				// A long camelCase Java name. Any typo in it is reported only at the first read,
				// not at build time.
				const string __id = "directMonetizationNetwork.Lcom/appsflyer/adrevenue/adnetworks/generic/MediationNetwork;";
				// The result wraps a Java enum constant. Instances are never created on the
				// managed side.
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='MediationNetwork']/field[@name='fyber']"
		[Register ("fyber")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork Fyber {
			get {
				// All lower-case Java name, matched exactly.
				const string __id = "fyber.Lcom/appsflyer/adrevenue/adnetworks/generic/MediationNetwork;";
				// Like the other getters, this makes a fresh JNI static field read on each access.
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='MediationNetwork']/field[@name='googleadmob']"
		[Register ("googleadmob")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork Googleadmob {
			get {
				// The Java name is a single lower-case word, so it differs from the C# property
				// name only in the first letter.
				const string __id = "googleadmob.Lcom/appsflyer/adrevenue/adnetworks/generic/MediationNetwork;";
				// The local reference is released by GetObject after wrapping.
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='MediationNetwork']/field[@name='ironsource']"
		[Register ("ironsource")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork Ironsource {
			get {
				// All lower-case Java name. The C# property capitalises only the first letter.
				const string __id = "ironsource.Lcom/appsflyer/adrevenue/adnetworks/generic/MediationNetwork;";
				// Same ownership transfer as the getters above.
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='MediationNetwork']/field[@name='Topon']"
		[Register ("Topon")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork Topon {
			get {
				// Capitalised Java field name. The string must keep that capital letter for the
				// lookup to succeed.
				const string __id = "Topon.Lcom/appsflyer/adrevenue/adnetworks/generic/MediationNetwork;";
				// Returns the wrapper for the constant read from the static field.
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='MediationNetwork']/field[@name='Tradplus']"
		[Register ("Tradplus")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork Tradplus {
			get {
				// Capitalised Java field name, matched case-sensitively.
				const string __id = "Tradplus.Lcom/appsflyer/adrevenue/adnetworks/generic/MediationNetwork;";
				// Each access reads the field anew over JNI.
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='MediationNetwork']/field[@name='Unity']"
		[Register ("Unity")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork Unity {
			get {
				// Capitalised Java field name. Here the C# property name is identical to it.
				const string __id = "Unity.Lcom/appsflyer/adrevenue/adnetworks/generic/MediationNetwork;";
				// Ownership of the field's local reference passes to GetObject.
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='MediationNetwork']/field[@name='Yandex']"
		[Register ("Yandex")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork Yandex {
			get {
				// The last constant bound here. Any others the Java enum declares can still be
				// reached through Values or ValueOf.
				const string __id = "Yandex.Lcom/appsflyer/adrevenue/adnetworks/generic/MediationNetwork;";
				// Same transfer of the local reference as the getters above.
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		/// <summary>
		/// Exposes the jclass held by _members to other code in this assembly. Callers must not
		/// delete it.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Returns the shared static table, so instance-level calls in the base class reuse
			// this enum's cached IDs.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// Used by the base class, together with ThresholdType, to decide between virtual and
			// non-virtual JNI dispatch for an instance.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			// The managed type registered in _members, which is this class.
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Only the runtime wraps constants through this constructor. It is internal so that
		/// outside code cannot create new enum values.
		/// </summary>
		internal MediationNetwork (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='MediationNetwork']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/appsflyer/adrevenue/adnetworks/generic/MediationNetwork;", "")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static unsafe global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork ValueOf (string name)
		{
			// Converts the managed name into a Java string local reference, which is freed in the
			// finally block.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				// One argument slot, holding the raw handle of the Java string.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				// Java's valueOf is exact and case-sensitive. ValueOf("customMediation") returns
				// the CustomMediation constant, while ValueOf("CustomMediation") makes Java throw
				// IllegalArgumentException, which reaches the caller as a managed exception.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/appsflyer/adrevenue/adnetworks/generic/MediationNetwork;", __args);
				// Wraps the returned constant and releases its local reference.
				return global::Java.Lang.Object.GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Runs whether or not valueOf throws, so the string reference never outlives the
				// call.
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/class[@name='MediationNetwork']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/appsflyer/adrevenue/adnetworks/generic/MediationNetwork;", "")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5306:Enum[] Escape Enum must be non-final", Justification = "[XA0119] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this value as final, but the Java type is not final.")]
		public static unsafe global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork[] Values ()
		{
			// ID for the static no-argument method, which returns an array of the enum type.
			const string __id = "values.()[Lcom/appsflyer/adrevenue/adnetworks/generic/MediationNetwork;";
			// No arguments, so null stands in for the argument buffer.
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			// Java returns a new array on each call. GetArray copies the elements into a managed
			// array in declaration order and releases the Java array reference, so changing the
			// result has no effect on the enum.
			return (global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.MediationNetwork));
		}
	}
}
