namespace Velleza
{
	/// <summary>The arguments of the script that opens a screen's module; the loader sets Args before Init.</summary>
	public static class Script
	{
		public static object[] Args = new object[0];

		public static int ArgCount() {
			return Args.Length;
		}

		/// <summary>Null when the argument is absent.</summary>
		public static object Arg(int index) {
			return index >= 0 && index < Args.Length ? Args[index] : null;
		}
	}
}
