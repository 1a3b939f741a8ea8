using System.Collections.Generic;
using Calrario.Model;

namespace Calrario.Model
{
	/// <summary>The table the player is at: its seats (null when empty), the player's seat and whether a game runs.</summary>
	public class TableModel
	{
		public List<object> seats = new List<object>();
		/// <summary>-1 when not seated.</summary>
		public int mySeat = -1;
		public bool Playing;

		public bool isSeatEmpty(int seat) {
			return seats[seat] == null;
		}

		/// <summary>Seated at a table, so not in the lobby.</summary>
		public bool isPlaying() {
			return mySeat != -1;
		}
	}
}

namespace Calrario
{
	public static partial class GlobalModel
	{
		public static TableModel tableModel = new TableModel();
	}
}
