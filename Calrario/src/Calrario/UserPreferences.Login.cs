using Velleza;

namespace Calrario
{
	public static partial class UserPreferences
	{
		/// <summary>How the player last signed in; a guest until a sign-in says otherwise.</summary>
		public static LoginType LastLoginType {
			get { return (LoginType)Storage.Load("__lastlogintype__", (int)LoginType.Guest); }
			set { Storage.Save("__lastlogintype__", (int)value); }
		}
	}
}
