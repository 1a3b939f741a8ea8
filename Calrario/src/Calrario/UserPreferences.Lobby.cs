using Velleza;

namespace Calrario
{
	public static partial class UserPreferences
	{
		/// <summary>Whether table chat messages are shown; on unless the player turns it off.</summary>
		public static bool TableChat {
			get { return Storage.Load("__tablechat__", true); }
			set { Storage.Save("__tablechat__", value); }
		}
	}
}
