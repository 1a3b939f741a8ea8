namespace Calrario
{
	/// <summary>The logged-in player, from the login answer.</summary>
	public static partial class GlobalModel
	{
		public static string myNick;
		public static int myAvatarId, myLevelId;
		public static long myMoney;
	}
}
