// Stand-in for Xamarin.Android's Java.Lang.Enum (Mono.Android), the base of Java enum bindings.
using System;
using Android.Runtime;

namespace Java.Lang
{
	public abstract class Enum : Object
	{
		protected Enum (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}
	}
}
