/*
 * Declares a managed interface for the Java type Scheme and a hidden invoker class that wraps Java
 * objects as that interface. When GetObject<IScheme> meets a Java handle, it builds an
 * ISchemeInvoker. The invoker first checks that the object is an instance of Scheme, then keeps a
 * global reference to the object's actual runtime class until Dispose releases it. The interface
 * declares no members, so the invoker adds no calls beyond wrapping.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Appsflyer.Adrevenue.Adnetworks.Generic {
	// The Java interface com.appsflyer.adrevenue.adnetworks.generic.Scheme; GetObject<IScheme> wraps a handle in ISchemeInvoker.
	[Register ("com/appsflyer/adrevenue/adnetworks/generic/Scheme", "", "Com.Appsflyer.Adrevenue.Adnetworks.Generic.ISchemeInvoker")]
	public partial interface IScheme : IJavaObject {
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks.generic']/interface[@name='Scheme']"
	[Register ("com/appsflyer/adrevenue/adnetworks/generic/Scheme", DoNotGenerateAcw=true)]
	internal class ISchemeInvoker : global::Java.Lang.Object, global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.IScheme {
		/// <summary>
		/// Shared table for the Scheme type. Its class handle is the one Validate checks instances
		/// against.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/appsflyer/adrevenue/adnetworks/generic/Scheme", typeof (ISchemeInvoker));

		/// <summary>
		/// A global reference to this particular object's runtime class, which may be a subclass of
		/// Scheme. It is owned by this invoker and released in Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// The Scheme class handle itself, as opposed to the instance class held in class_ref.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// Returns the instance's own class rather than the Scheme class, so dispatch decisions
			// use the real runtime type.
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Hides the base GetObject so that wrapping a handle as IScheme goes through the generic
		/// path, which creates an ISchemeInvoker.
		/// </summary>
		public static new global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.IScheme GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Appsflyer.Adrevenue.Adnetworks.Generic.IScheme> (handle, transfer);
		}

		/// <summary>
		/// Called inside the base-constructor argument, so the type check happens before any base
		/// construction.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			// Rejects handles whose Java object is not an instance of Scheme. The message names
			// the object's actual Java class.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.appsflyer.adrevenue.adnetworks.generic.Scheme"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Deletes the global class reference only if one is held. Zeroing it afterwards means
			// a second Dispose call skips the delete.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs first. If it throws, no global reference has been created yet, so nothing
		/// needs releasing.
		/// </summary>
		public ISchemeInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns only a local reference, which would become invalid when the
			// current JNI frame ends.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			// Promotes the reference to a global one that stays valid for the invoker's lifetime,
			// until Dispose.
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			// The local reference is no longer needed once the global reference exists.
			JNIEnv.DeleteLocalRef (local_ref);
		}
	}
}
