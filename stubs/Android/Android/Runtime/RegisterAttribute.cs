// Stand-in for Xamarin.Android's Android.Runtime.RegisterAttribute (Mono.Android): the Java name a binding member stands for.
using System;

namespace Android.Runtime
{
	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name)
		{
			Name = name;
		}

		public RegisterAttribute (string name, string signature, string connector) : this (name)
		{
			Signature = signature;
			Connector = connector;
		}

		public string Name { get; }
		public string Signature { get; }
		// For an interface: the name of its Invoker class.
		public string Connector { get; }
		public bool DoNotGenerateAcw { get; set; }
	}
}
