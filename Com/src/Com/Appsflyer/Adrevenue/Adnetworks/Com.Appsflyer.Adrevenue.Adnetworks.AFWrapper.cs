/*
 * Binds a Java class that has a no-argument constructor and one static method, Event. Event takes
 * an ad-type string, a map from string keys to Java objects, and an action name. It converts all
 * three to JNI local references, calls the Java method through the shared _members table, and
 * frees the references whether or not the call throws. The constructor allocates the Java object,
 * registers this peer, and only then runs the Java constructor.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Appsflyer.Adrevenue.Adnetworks {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AFWrapper']"
	[global::Android.Runtime.Register ("com/appsflyer/adrevenue/adnetworks/AFWrapper", DoNotGenerateAcw=true)]
	public class AFWrapper : global::Java.Lang.Object {
		/// <summary>
		/// Shared table of cached JNI IDs for this class, used by both the constructor and Event.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/appsflyer/adrevenue/adnetworks/AFWrapper", typeof (AFWrapper));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java instance. It is protected so that managed subclasses can chain to
		/// it when the runtime wraps their Java objects.
		/// </summary>
		protected AFWrapper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AFWrapper']/constructor[@name='AFWrapper' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe AFWrapper () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle here means the Java side already created this object and is
			// activating its managed peer. Creating a second Java instance would leave one of the
			// two unpaired.
			if (Handle != IntPtr.Zero)
				return;

			// Passing GetType() lets a managed subclass get an instance of its own Java type. The
			// call returns a local reference.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// Registers the handle before the Java constructor runs, so any callback made during
			// that constructor finds this peer.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			// Runs the Java no-argument constructor on the object that is already registered. The
			// signature "()V" must match the one used in StartCreateInstance.
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.appsflyer.adrevenue.adnetworks']/class[@name='AFWrapper']/method[@name='event' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.Map'] and parameter[3][@type='java.lang.String']]"
		[Register ("event", "(Ljava/lang/String;Ljava/util/Map;Ljava/lang/String;)V", "")]
		public static unsafe void Event (string adType, global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object> payload, string eventActionName)
		{
			IntPtr native_adType = JNIEnv.NewString (adType);
			// Turns the managed dictionary into a Java Map local reference. Values must already be
			// Java objects, for example boxed Java numbers or strings.
			IntPtr native_payload = global::Android.Runtime.JavaDictionary<string, global::Java.Lang.Object>.ToLocalJniHandle (payload);
			IntPtr native_eventActionName = JNIEnv.NewString (eventActionName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_adType);
				__args [1] = new JniArgumentValue (native_payload);
				__args [2] = new JniArgumentValue (native_eventActionName);
				// A void static call. Any Java exception propagates as a managed exception after
				// the finally block has run.
				_members.StaticMethods.InvokeVoidMethod ("event.(Ljava/lang/String;Ljava/util/Map;Ljava/lang/String;)V", __args);
			} finally {
				// Each delete matches one of the three references created above, so the order
				// among them does not matter.
				JNIEnv.DeleteLocalRef (native_adType);
				JNIEnv.DeleteLocalRef (native_payload);
				JNIEnv.DeleteLocalRef (native_eventActionName);
				// Keeps payload reachable until the Java call has finished, because the Map
				// reference may belong to the dictionary's own Java peer.
				GC.KeepAlive (payload);
			}
		}

	}
}
