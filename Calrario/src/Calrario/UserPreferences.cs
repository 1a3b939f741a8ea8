using System.Collections.Generic;
using Calrario.Model;
using Velleza;

namespace Calrario
{
	/// <summary>The player's settings, kept on the device through Storage.</summary>
	public static class UserPreferences
	{
		public static string Language {
			get { return Storage.Load("__language__", Locale.Current); }
			set { Storage.Save("__language__", value); }
		}

		/// <summary>Recent opponents, newest first; never null.</summary>
		public static List<FriendModel> LastPlayed {
			get { return JsonModel.Deserialize<List<FriendModel>>(Storage.Load<object>("__lastplayed__")) ?? new List<FriendModel>(); }
			set { Storage.Save("__lastplayed__", value.ConvertAll(JsonModel.Serialize)); }
		}

		/// <summary>How the player last signed in; a guest until a sign-in says otherwise.</summary>
		public static LoginType LastLoginType {
			get { return (LoginType)Storage.Load("__lastlogintype__", (int)LoginType.Guest); }
			set { Storage.Save("__lastlogintype__", (int)value); }
		}

		/// <summary>Whether table chat messages are shown; on unless the player turns it off.</summary>
		public static bool TableChat {
			get { return Storage.Load("__tablechat__", true); }
			set { Storage.Save("__tablechat__", value); }
		}

		/// <summary>The mail the contact form was last sent with.</summary>
		public static string UserMail {
			get { return Storage.Load<string>("__usermail__"); }
			set { Storage.Save("__usermail__", value); }
		}
	}
}
