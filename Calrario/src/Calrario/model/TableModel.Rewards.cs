namespace Calrario.Model
{
	public partial class TableModel
	{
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
