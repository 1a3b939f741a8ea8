namespace Calrario.Net
{
	/// <summary>The friendship actions a module asks SocialNetwork.ConnectingPlayers for.</summary>
	public enum RELATION_OPCODES
	{
		ADDFRIEND = 1,
		REMOVEFRIEND = 2,
		ACCEPTREQUEST = 3,
		DENYREQUEST = 4,
		BLOCKFRIEND = 5,
		UNBLOCKFRIEND = 6
	}
}
