using System.Collections.Generic;

namespace Calrario.Model
{
	/// <summary>The table the player sits at, as the server last sent it.</summary>
	public class TableModel
	{
		/// <summary>Each seat's player (id, name, avatar, faceId), or null when the seat is empty.</summary>
		public List<object> seats = new List<object>();

		public bool isSeatEmpty(int seat) {
			return seats[seat] == null;
		}

		/// <summary>The player's seat, -1 when not seated.</summary>
		public int mySeat = -1;
		/// <summary>True while a game runs at the table.</summary>
		public bool Playing;

		/// <summary>Seated at a table, so not in the lobby.</summary>
		public bool isPlaying() {
			return mySeat != -1;
		}
	}
}
