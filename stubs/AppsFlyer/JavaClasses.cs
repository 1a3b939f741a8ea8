// Stand-in for the Java side of the AppsFlyer ad-revenue SDK: the classes its bindings resolve in the stand-in JavaVM.
using System.Collections;
using System.Runtime.CompilerServices;
using Com.Appsflyer;
using Com.Appsflyer.Adrevenue;
using Java.Interop;

static class JavaClasses
{
	// Runs when the assembly is first used, or when the JavaVM loads it as a binding's class path.
#pragma warning disable CA2255 // a library of its own, loaded as a class path: see JavaVM.Bind
	[ModuleInitializer]
	internal static void Define ()
	{
		// The enums' constants are the names their bindings register.
		JavaVM.DefineEnum ("com/appsflyer/adrevenue/adnetworks/generic/MediationNetwork");
		JavaVM.DefineEnum ("com/appsflyer/adrevenue/adnetworks/AFPayload");
		JavaVM.DefineEnum ("com/appsflyer/adrevenue/adnetworks/AppsFlyerAdNetworkEventType");
		JavaVM.DefineClass ("com/appsflyer/adrevenue/adnetworks/generic/Scheme");
		var wrapper = JavaVM.DefineClass ("com/appsflyer/adrevenue/adnetworks/AFWrapper");
		wrapper.Constructors ["()V"] = (self, args) => AppsFlyerLib.Print ("new AFWrapper() -> " + self);
		wrapper.StaticMethods ["event.(Ljava/lang/String;Ljava/util/Map;Ljava/lang/String;)V"] = args => {
			AppsFlyerAdRevenue.WrapperEvent ((string) args [0], (IDictionary) args [1], (string) args [2]);
			return null;
		};
	}
}
