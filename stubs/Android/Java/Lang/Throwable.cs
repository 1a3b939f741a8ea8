// Stand-in for Xamarin.Android's Java.Lang.Throwable (Mono.Android): a Java exception thrown in the stand-in JavaVM.
namespace Java.Lang
{
	public class Throwable : System.Exception
	{
		public Throwable (string javaClassName, string message) : base (javaClassName + ": " + message)
		{
			JavaClassName = javaClassName;
		}

		public string JavaClassName { get; }
	}
}
