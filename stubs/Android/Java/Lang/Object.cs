// Stand-in for Xamarin.Android's Java.Lang.Object (Mono.Android), the base of every Java peer.
// A peer holds a handle to its Java object in the stand-in JavaVM; it is not the real runtime.
using System;
using System.Reflection;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
	public partial class Object : IJavaObject, IDisposable
	{
		static readonly JniPeerMembers _members = new XAPeerMembers ("java/lang/Object", typeof (Object));

		public IntPtr Handle { get; private set; }

		public Object () { }

		public Object (IntPtr handle, JniHandleOwnership transfer)
		{
			SetHandle (handle, transfer);
		}

		public virtual JniPeerMembers JniPeerMembers => _members;
		protected virtual IntPtr ThresholdClass => JniPeerMembers.JniPeerType.PeerReference.Handle;
		protected virtual Type ThresholdType => JniPeerMembers.ManagedPeerType;

		// The peer keeps a global reference of its own and becomes the peer of that Java object.
		protected void SetHandle (IntPtr value, JniHandleOwnership transfer)
		{
			if (value == IntPtr.Zero)
				return;
			Handle = JNIEnv.NewGlobalRef (value);
			if (transfer == JniHandleOwnership.TransferLocalRef)
				JNIEnv.DeleteLocalRef (value);
			JavaVM.SetPeer (JavaVM.Deref (Handle), this);
		}

		// The existing peer of the Java object, or a new one of type T (an interface's Invoker for an interface).
		public static T GetObject<T> (IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject =>
			(T) (object) GetObject (handle, transfer, typeof (T));

		internal static Object GetObject (IntPtr handle, JniHandleOwnership transfer, Type type)
		{
			if (handle == IntPtr.Zero)
				return null;
			var peer = JavaVM.PeerOf (JavaVM.Deref (handle));
			if (peer != null && type.IsInstanceOfType (peer)) {
				if (transfer == JniHandleOwnership.TransferLocalRef)
					JNIEnv.DeleteLocalRef (handle);
				return peer;
			}
			if (type.IsInterface)
				type = type.Assembly.GetType (type.GetCustomAttribute<RegisterAttribute> ().Connector, true);
			return (Object) Activator.CreateInstance (type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DoNotWrapExceptions, null, new object [] { handle, transfer }, null);
		}

		public static implicit operator Object (string value) => value == null ? null : new Object (JNIEnv.NewString (value), JniHandleOwnership.TransferLocalRef);

		public static implicit operator Object (double value) => new Double (value);

		public override string ToString () => Handle == IntPtr.Zero ? base.ToString () : JavaVM.ToString (JavaVM.Deref (Handle));

		public void Dispose ()
		{
			Dispose (true);
		}

		// Releases the peer's global reference.
		protected virtual void Dispose (bool disposing)
		{
			if (Handle == IntPtr.Zero)
				return;
			JavaVM.SetPeer (JavaVM.Deref (Handle), null);
			JNIEnv.DeleteGlobalRef (Handle);
			Handle = IntPtr.Zero;
		}
	}
}
