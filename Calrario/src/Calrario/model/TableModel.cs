using System.Collections.Generic;

namespace Calrario.Model
{
	/// <summary>The table the player sits at, as the server last sent it.</summary>
	public partial class TableModel
	{
		/// <summary>Each seat's player (id, name, avatar, faceId), or null when the seat is empty.</summary>
		public List<object> seats = new List<object>();

		public bool isSeatEmpty(int seat) {
			return seats[seat] == null;
		}
	}
}
