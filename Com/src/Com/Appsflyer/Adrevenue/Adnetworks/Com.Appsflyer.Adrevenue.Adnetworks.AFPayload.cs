/*
 * Exposes the constants of a Java enum as managed wrappers, along with the enum's valueOf and
 * values methods. Each static property, ValueOf and Values goes through the one shared _members
 * table. That table resolves JNI field and method IDs from their name-plus-signature strings and
 * caches them. Every access still makes a fresh JNI call and wraps the local reference that comes
 * back. The class is sealed and its only constructor is internal, so instances come only from the
 * Java side through GetObject.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Appsflyer.Adrevenue.Adnetworks {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AFPayload']"
	[global::Android.Runtime.Register ("com/appsflyer/adrevenue/adnetworks/AFPayload", DoNotGenerateAcw=true)]
	public sealed class AFPayload : global::Java.Lang.Enum {
		/// <summary>
		/// Binds this managed type to its Java class by its JNI name, with slashes between package
		/// parts. Every ID string below is resolved against this class, so the name must match the
		/// Java class exactly.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/appsflyer/adrevenue/adnetworks/AFPayload", typeof (AFPayload));

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AFPayload']/field[@name='adUnitId']"
		[Register ("adUnitId")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.AFPayload AdUnitId {
			get {
				// The ID is the Java field name, a dot, then the field's JNI type signature. A
				// mismatch in either part fails at the first read of the property, not at build
				// time.
				const string __id = "adUnitId.Lcom/appsflyer/adrevenue/adnetworks/AFPayload;";
				// GetObjectValue returns a JNI local reference. TransferLocalRef hands it to
				// GetObject, which releases it after building the managed wrapper, so no
				// DeleteLocalRef is needed here.
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.AFPayload> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AFPayload']/field[@name='af_currency']"
		[Register ("af_currency")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.AFPayload AfCurrency {
			get {
				// The lookup uses only this string, so the C# name AfCurrency can differ from the
				// Java field af_currency. Renaming the property keeps the binding working; editing
				// the string breaks it.
				const string __id = "af_currency.Lcom/appsflyer/adrevenue/adnetworks/AFPayload;";
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.AFPayload> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AFPayload']/field[@name='af_revenue']"
		[Register ("af_revenue")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.AFPayload AfRevenue {
			get {
				const string __id = "af_revenue.Lcom/appsflyer/adrevenue/adnetworks/AFPayload;";
				// The property caches nothing. Two reads make two JNI static-field reads, and a
				// failed lookup surfaces as a managed exception at the moment of the read.
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.AFPayload> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AFPayload']/field[@name='network']"
		[Register ("network")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.AFPayload Network {
			get {
				const string __id = "network.Lcom/appsflyer/adrevenue/adnetworks/AFPayload;";
				// The part after the dot names the enum class itself, because each constant is an
				// instance of its own enum type.
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.AFPayload> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AFPayload']/field[@name='precision']"
		[Register ("precision")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static global::Com.Appsflyer.Adrevenue.Adnetworks.AFPayload Precision {
			get {
				const string __id = "precision.Lcom/appsflyer/adrevenue/adnetworks/AFPayload;";
				// Same pattern as the properties above. The field name before the dot is matched
				// case-sensitively against the Java declaration.
				var __ret = GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.AFPayload> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		/// <summary>
		/// Raw JNI class handle for other binding code in this assembly that needs the jclass. The
		/// handle is owned by _members, so callers must not delete it.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Returns the shared static table, so base-class calls made on an instance reuse the
			// same cached IDs as the static members.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// ThresholdClass and ThresholdType tell the base Java.Lang.Object which class this
			// binding targets. The runtime compares them with an instance's real type to choose
			// between virtual and non-virtual JNI dispatch.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java constant. The transfer argument says
		/// whether the wrapper takes over the given reference or leaves it with the caller.
		/// </summary>
		internal AFPayload (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AFPayload']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/appsflyer/adrevenue/adnetworks/AFPayload;", "")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5305:GetObject Escape Enum must be non-final", Justification = "[XA0117] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this as final, but the Java type is not final.")]
		public static unsafe global::Com.Appsflyer.Adrevenue.Adnetworks.AFPayload ValueOf (string name)
		{
			// NewString creates a Java string as a local reference that this method owns, which is
			// why the finally block deletes it.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				// One argument slot on the stack. JniArgumentValue holds only the raw handle, so
				// native_name must stay valid until the call returns.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				// If the name matches no constant, Java's Enum.valueOf throws
				// IllegalArgumentException, which reaches the caller as a managed exception. The
				// finally block still runs.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/appsflyer/adrevenue/adnetworks/AFPayload;", __args);
				// Example: ValueOf("network") returns the same Java constant that the Network
				// property reads, because the Java field is named network.
				return global::Java.Lang.Object.GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.AFPayload> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Runs on both success and failure, so repeated calls do not pile up local
				// references in the current JNI frame.
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AFPayload']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/appsflyer/adrevenue/adnetworks/AFPayload;", "")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeGen", "XA5306:Enum[] Escape Enum must be non-final", Justification = "[XA0119] Frameworks/MonoAndroid11.0/x86_64/api.xml declares this value as final, but the Java type is not final.")]
		public static unsafe global::Com.Appsflyer.Adrevenue.Adnetworks.AFPayload[] Values ()
		{
			const string __id = "values.()[Lcom/appsflyer/adrevenue/adnetworks/AFPayload;";
			// The method takes no arguments, so null is passed in place of an argument buffer.
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			// Java's values() returns a new array on each call. GetArray copies its elements into
			// a managed array and, with TransferLocalRef, releases the Java array reference, so
			// editing the result changes nothing on the Java side.
			return (global::Com.Appsflyer.Adrevenue.Adnetworks.AFPayload[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Appsflyer.Adrevenue.Adnetworks.AFPayload));
		}
	}
}
