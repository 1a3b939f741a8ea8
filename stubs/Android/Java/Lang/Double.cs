// Stand-in for Xamarin.Android's Java.Lang.Double (Mono.Android): a peer of a boxed Java double.
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
	public sealed class Double : Object
	{
		public Double (double value) : base (JavaVM.NewRef (value), JniHandleOwnership.TransferLocalRef)
		{
		}
	}
}
