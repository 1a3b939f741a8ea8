// Stand-in for Xamarin.Android's Java.Lang.Object (Mono.Android), the base of every Java peer.
// It is not the real runtime: see the README's list of stand-ins.
using System;
using Android.Runtime;

namespace Java.Lang
{
    public partial class Object : IJavaObject, IDisposable
    {
        public IntPtr Handle { get; private set; }

        public Object() { }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            Handle = handle;
        }

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            Handle = value;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing) { }
    }
}
