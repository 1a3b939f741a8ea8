using Calrario.Model;

namespace Calrario
{
	/// <summary>The logged-in player's state that the game's parts share.</summary>
	public static partial class GlobalModel
	{
		public static int myId;
		public static string lobbyId;
		public static SocialModel socialModel = new SocialModel();
	}
}
