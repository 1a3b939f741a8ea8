using Velleza;

namespace Calrario
{
	public static partial class UserPreferences
	{
		/// <summary>The mail the contact form was last sent with.</summary>
		public static string UserMail {
			get { return Storage.Load<string>("__usermail__"); }
			set { Storage.Save("__usermail__", value); }
		}
	}
}
