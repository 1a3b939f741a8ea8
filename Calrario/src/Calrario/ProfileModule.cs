using System.Collections.Generic;
using Calrario.Model;

namespace Calrario.Screen
{
	/// <summary>The profile screen; its achievement list is what notices look achievements up in.</summary>
	public class ProfileModule
	{
		public static List<AchievementListModel> Achs = new List<AchievementListModel>();
	}
}
