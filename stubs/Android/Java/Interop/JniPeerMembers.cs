// Stand-in for Java.Interop's JniPeerMembers, JniType, JniObjectReference and JniArgumentValue: member ids resolve in the stand-in JavaVM.
using System;
using System.Linq;
using Android.Runtime;

namespace Java.Interop
{
	public struct JniObjectReference
	{
		public IntPtr Handle { get; }

		public JniObjectReference (IntPtr handle)
		{
			Handle = handle;
		}
	}

	public struct JniArgumentValue
	{
		internal readonly IntPtr l;

		public JniArgumentValue (IntPtr value)
		{
			l = value;
		}
	}

	public sealed class JniType
	{
		internal readonly JavaClass Class;

		internal JniType (JavaClass cls)
		{
			Class = cls;
			PeerReference = new JniObjectReference (JavaVM.NewRef (cls));
		}

		public JniObjectReference PeerReference { get; }
	}

	public class JniPeerMembers
	{
		readonly string name;
		JniType type;

		public JniPeerMembers (string jniPeerTypeName, Type managedPeerType)
		{
			name = jniPeerTypeName;
			ManagedPeerType = managedPeerType;
			StaticFields = new JniStaticFields (this);
			StaticMethods = new JniStaticMethods (this);
			InstanceMethods = new JniInstanceMethods (this);
		}

		public Type ManagedPeerType { get; }
		public JniType JniPeerType => type ??= new JniType (JavaVM.Bind (name, ManagedPeerType));
		public JniStaticFields StaticFields { get; }
		public JniStaticMethods StaticMethods { get; }
		public JniInstanceMethods InstanceMethods { get; }

		JavaClass Class => JniPeerType.Class;

		static T Member<T> (System.Collections.Generic.Dictionary<string, T> members, string id, JavaClass cls) =>
			members.TryGetValue (id, out var m) ? m : throw new Java.Lang.Throwable ("java.lang.NoSuchMethodError", cls.Name + "." + id);

		// Java arguments by signature: every parameter these bindings pass is a reference.
		static unsafe object[] Args (string id, JniArgumentValue* args)
		{
			var sig = id.Substring (id.IndexOf ('(') + 1, id.IndexOf (')') - id.IndexOf ('(') - 1);
			var count = 0;
			for (var i = 0; i < sig.Length; i++, count++) {
				while (sig [i] == '[')
					i++;
				if (sig [i] == 'L')
					i = sig.IndexOf (';', i);
			}
			return Enumerable.Range (0, count).Select (i => JavaVM.Deref (args [i].l)).ToArray ();
		}

		public sealed class JniStaticFields
		{
			readonly JniPeerMembers m;
			internal JniStaticFields (JniPeerMembers members) { m = members; }

			public JniObjectReference GetObjectValue (string encodedMember) =>
				new JniObjectReference (JavaVM.NewRef (m.Class.StaticFields.TryGetValue (encodedMember, out var v) ? v
					: throw new Java.Lang.Throwable ("java.lang.NoSuchFieldError", m.Class.Name + "." + encodedMember)));
		}

		public sealed class JniStaticMethods
		{
			readonly JniPeerMembers m;
			internal JniStaticMethods (JniPeerMembers members) { m = members; }

			/// <summary>
			/// Finds the method by its encoded name and signature in the class's member table and
			/// runs it as managed code, where Java.Interop calls into the JVM through JNI; an
			/// unknown member throws Throwable here.
			/// </summary>
			public unsafe JniObjectReference InvokeObjectMethod (string encodedMember, JniArgumentValue* parameters) =>
				new JniObjectReference (JavaVM.NewRef (Member (m.Class.StaticMethods, encodedMember, m.Class) (Args (encodedMember, parameters))));

			public unsafe void InvokeVoidMethod (string encodedMember, JniArgumentValue* parameters) =>
				Member (m.Class.StaticMethods, encodedMember, m.Class) (Args (encodedMember, parameters));
		}

		public sealed class JniInstanceMethods
		{
			readonly JniPeerMembers m;
			internal JniInstanceMethods (JniPeerMembers members) { m = members; }

			// Allocates the Java object; FinishCreateInstance then runs its constructor.
			public unsafe JniObjectReference StartCreateInstance (string constructorSignature, Type declaringType, JniArgumentValue* parameters) =>
				new JniObjectReference (JavaVM.NewRef (new JavaObject (m.Class)));

			public unsafe void FinishCreateInstance (string constructorSignature, IJavaObject self, JniArgumentValue* parameters) =>
				Member (m.Class.Constructors, constructorSignature, m.Class) ((JavaObject) JavaVM.Deref (self.Handle), Args (constructorSignature, parameters));
		}
	}
}
