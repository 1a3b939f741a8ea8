namespace Calrario.Core
{
	public class Player
	{
		/// <summary>The tabs of a player list; the invite list opens on Select.</summary>
		public enum Tab
		{
			Select
		}
	}
}
