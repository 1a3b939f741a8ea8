// Stand-in for the Java VM behind Java.Interop: an in-process heap of Java objects, each reached through a handle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Java.Interop
{
	// A Java class: its static fields, static methods and constructors, keyed by "name.signature".
	public class JavaClass
	{
		public readonly string Name;
		public readonly JavaClass[] Supers;
		public readonly Dictionary<string, object> StaticFields = new Dictionary<string, object> ();
		public readonly Dictionary<string, Func<object[], object>> StaticMethods = new Dictionary<string, Func<object[], object>> ();
		public readonly Dictionary<string, Action<JavaObject, object[]>> Constructors = new Dictionary<string, Action<JavaObject, object[]>> ();
		// Non-null for an enum class: its constants in declaration order.
		public List<JavaObject> Constants;

		public JavaClass (string name, params JavaClass[] supers)
		{
			Name = name;
			Supers = supers;
		}

		public bool IsAssignableTo (JavaClass other) => this == other || Supers.Any (s => s.IsAssignableTo (other));
	}

	// An instance of a Java class; an enum constant has a Name.
	public class JavaObject
	{
		public readonly JavaClass Class;
		public readonly string Name;

		public JavaObject (JavaClass cls, string name = null)
		{
			Class = cls;
			Name = name;
		}

		public override string ToString () => Name ?? Class.Name + "@" + RuntimeHelpers.GetHashCode (this).ToString ("x");
	}

	// Java strings are .NET strings, maps are Dictionary<object, object>, boxed doubles are doubles and arrays are object[].
	public static class JavaVM
	{
		static readonly object gate = new object ();
		static readonly Dictionary<IntPtr, object> refs = new Dictionary<IntPtr, object> ();
		static readonly Dictionary<string, JavaClass> classes = new Dictionary<string, JavaClass> ();
		static readonly Dictionary<object, Java.Lang.Object> peers = new Dictionary<object, Java.Lang.Object> (ReferenceEqualityComparer.Instance);
		static long next = 0x1000;

		public static JavaClass DefineClass (string name, params JavaClass[] supers)
		{
			lock (gate)
				return classes [name] = new JavaClass (name, supers);
		}

		// An enum's constants are declared by the binding that binds it (see Bind); valueOf and values work on them.
		public static JavaClass DefineEnum (string name)
		{
			var cls = DefineClass (name);
			cls.Constants = new List<JavaObject> ();
			var sig = "L" + name + ";";
			cls.StaticMethods ["valueOf.(Ljava/lang/String;)" + sig] = a => cls.Constants.FirstOrDefault (c => c.Name == (string) a [0])
				?? throw new Java.Lang.Throwable ("java.lang.IllegalArgumentException", "No enum constant " + name.Replace ('/', '.') + "." + a [0]);
			cls.StaticMethods ["values.()[" + sig] = a => cls.Constants.ToArray<object> ();
			return cls;
		}

		// Finds a class; a miss runs the module initializers of the binding's referenced assemblies (its class path) once.
		internal static JavaClass Bind (string name, Type managedPeerType)
		{
			var cls = FindClass (name, false);
			if (cls == null) {
				foreach (var asm in managedPeerType.Assembly.GetReferencedAssemblies ())
					RuntimeHelpers.RunModuleConstructor (Assembly.Load (asm).ManifestModule.ModuleHandle);
				cls = FindClass (name, true);
			}
			lock (gate) {
				if (cls.Constants != null && cls.Constants.Count == 0 && managedPeerType.IsSubclassOf (typeof (Java.Lang.Enum))) {
					foreach (var p in managedPeerType.GetProperties (BindingFlags.Public | BindingFlags.Static).Where (p => p.PropertyType == managedPeerType).OrderBy (p => p.MetadataToken)) {
						var c = new JavaObject (cls, p.GetCustomAttribute<RegisterAttribute> ().Name);
						cls.Constants.Add (c);
						cls.StaticFields [c.Name + ".L" + name + ";"] = c;
					}
				}
			}
			return cls;
		}

		public static JavaClass FindClass (string name, bool required = true)
		{
			lock (gate) {
				if (classes.TryGetValue (name, out var cls))
					return cls;
				if (name.StartsWith ("java/") || name.StartsWith ("["))
					return classes [name] = new JavaClass (name);
			}
			return required ? throw new Java.Lang.Throwable ("java.lang.NoClassDefFoundError", name) : null;
		}

		public static JavaClass ClassOf (object value) => value switch {
			JavaObject o => o.Class,
			JavaClass => FindClass ("java/lang/Class"),
			string => FindClass ("java/lang/String"),
			double => FindClass ("java/lang/Double"),
			IDictionary => FindClass ("java/util/HashMap"),
			object[] => FindClass ("[Ljava/lang/Object;"),
			_ => throw new ArgumentException ("not a Java value: " + value),
		};

		public static IntPtr NewRef (object value)
		{
			if (value == null)
				return IntPtr.Zero;
			lock (gate) {
				var h = new IntPtr (++next);
				refs [h] = value;
				return h;
			}
		}

		public static object Deref (IntPtr handle)
		{
			if (handle == IntPtr.Zero)
				return null;
			lock (gate)
				return refs.TryGetValue (handle, out var v) ? v : throw new ArgumentException ("stale or unknown JNI handle " + handle);
		}

		public static void DeleteRef (IntPtr handle)
		{
			lock (gate)
				refs.Remove (handle);
		}

		// The Java value behind a managed one: a peer's object, or the string or double itself.
		public static object ToJava (object managed) => managed is IJavaObject p ? Deref (p.Handle) : managed;

		public static string ToString (object value) => value switch {
			null => "null",
			double d => d.ToString (System.Globalization.CultureInfo.InvariantCulture),
			IDictionary m => "{" + string.Join (", ", m.Keys.Cast<object> ().Select (k => ToString (k) + "=" + ToString (m [k]))) + "}",
			object[] a => "[" + string.Join (", ", a.Select (ToString)) + "]",
			JavaClass c => "class " + c.Name.Replace ('/', '.'),
			_ => value.ToString (),
		};

		internal static Java.Lang.Object PeerOf (object value)
		{
			lock (gate)
				return value != null && peers.TryGetValue (value, out var p) ? p : null;
		}

		internal static void SetPeer (object value, Java.Lang.Object peer)
		{
			lock (gate) {
				if (peer != null)
					peers [value] = peer;
				else
					peers.Remove (value);
			}
		}
	}
}
