namespace Calrario.Model
{
	/// <summary>Where the leaderboard was opened from, the first script argument of its screen.</summary>
	public enum LeaderBoardOpenType
	{
		Lobby = 0,
		Menu = 1,
		Profile = 2
	}
}
