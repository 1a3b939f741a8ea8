namespace Velleza
{
	/// <summary>The app's build, compared with the versions the server names.</summary>
	public static class GameInfo
	{
		public static int Build = 1;
	}
}
