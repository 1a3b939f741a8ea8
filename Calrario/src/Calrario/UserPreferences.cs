using System.Collections.Generic;
using Calrario.Model;
using Velleza;

namespace Calrario
{
	/// <summary>The player's settings, kept on the device through Storage.</summary>
	public static partial class UserPreferences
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
	}
}
