// Stand-in for Xamarin.Android's Android.Runtime.JNIEnv and JavaDictionary (Mono.Android), on the stand-in JavaVM.
using System;
using System.Collections.Generic;
using System.Linq;
using Java.Interop;

namespace Android.Runtime
{
	public static class JNIEnv
	{
		public static IntPtr NewString (string text) => JavaVM.NewRef (text);
		public static IntPtr NewGlobalRef (IntPtr handle) => JavaVM.NewRef (JavaVM.Deref (handle));
		public static void DeleteLocalRef (IntPtr handle) => JavaVM.DeleteRef (handle);
		public static void DeleteGlobalRef (IntPtr handle) => JavaVM.DeleteRef (handle);
		public static IntPtr GetObjectClass (IntPtr handle) => JavaVM.NewRef (JavaVM.ClassOf (JavaVM.Deref (handle)));
		public static bool IsInstanceOf (IntPtr handle, IntPtr classHandle) =>
			JavaVM.ClassOf (JavaVM.Deref (handle)).IsAssignableTo ((JavaClass) JavaVM.Deref (classHandle));
		public static string GetClassNameFromInstance (IntPtr handle) => JavaVM.ClassOf (JavaVM.Deref (handle)).Name;

		// Copies a Java array into a managed one, each element wrapped as elementType.
		public static Array GetArray (IntPtr arrayHandle, JniHandleOwnership transfer, Type elementType)
		{
			var items = (object[]) JavaVM.Deref (arrayHandle);
			var result = Array.CreateInstance (elementType, items.Length);
			for (var i = 0; i < items.Length; i++)
				result.SetValue (Java.Lang.Object.GetObject (JavaVM.NewRef (items [i]), JniHandleOwnership.TransferLocalRef, elementType), i);
			if (transfer == JniHandleOwnership.TransferLocalRef)
				DeleteLocalRef (arrayHandle);
			return result;
		}
	}

	public class JavaDictionary<K, V>
	{
		// A new java.util.Map local reference holding the Java values of the dictionary's keys and values.
		public static IntPtr ToLocalJniHandle (IDictionary<K, V> dictionary) =>
			dictionary == null ? IntPtr.Zero : JavaVM.NewRef (dictionary.ToDictionary (e => JavaVM.ToJava (e.Key), e => JavaVM.ToJava (e.Value)));
	}
}
