using Velleza;

namespace Calrario.Model
{
	/// <summary>One row of a leaderboard table, as the server sends it.</summary>
	public class LeaderBoardRow : JsonModel
	{
	}
}
