using System;
using Velleza;

namespace Calrario.Net
{
	public partial class GameNetwork
	{
		/// <summary>Raised with the login answer once it has filled GlobalModel.</summary>
		public Action<Dynamic> OnLogin;

		void onLogin(Dynamic answer) {
			GlobalModel.myId = answer.ToInt("id");
			GlobalModel.myNick = answer.ToString("name");
			GlobalModel.myAvatarId = answer.ToInt("avatar");
			GlobalModel.myLevelId = answer.ToInt("level");
			GlobalModel.myMoney = answer.ToLong("money");
			GlobalModel.chatBan = answer.ToBool("chatban");
			OnLogin?.Invoke(answer);
		}

		/// <summary>The server's answer to the player's own profile change (master message, profile type).</summary>
		void onProfile(Dynamic answer) {
			GlobalModel.myNick = answer.ToString("name");
			GlobalModel.myAvatarId = answer.ToInt("avatar");
			GlobalModel.myMoney = answer.ToLong("money");
		}
	}
}
