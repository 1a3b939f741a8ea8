using Calrario.Model;
using Velleza;

namespace Calrario
{
	/// <summary>The game: publishes the social model's changes to the tags the modules listen on.</summary>
	public partial class CalrarioController : Game
	{
		public static CalrarioController instance = new CalrarioController();

		public void refreshFriendList() {
			Binding.DispatchByTag(Module.FriendListModule.FriendListTag, GlobalModel.socialModel.SortedFriends);
		}

		public void RefreshBlockedFriendList() {
			Binding.DispatchByTag(Module.BlockedFriendListModule.BlockedFriendListTag, GlobalModel.socialModel.BlockedFriends);
		}

		/// <summary>BlockManager's ids changed: the blocked list is shown again.</summary>
		public void refreshBlockedList() {
			RefreshBlockedFriendList();
		}

		public void refreshLastPlayedList() {
			Binding.DispatchByTag(Module.LastPlayedListModule.LastPlayedListTag, GlobalModel.socialModel.lastPlayed);
		}

		/// <summary>One friend changed (friend is null when the friendship ended): a notice, the list, and his new message to an open chat.</summary>
		public void refreshFriend(FriendModel friend, Dynamic props) {
			Notification.Singleton?.ShowFriend(props, friend);
			refreshFriendList();
			if (friend != null && props.ContainsKey("unreadcount"))
				Binding.DispatchByTag(Module.ChatModule.ChatTag, new Dynamic { ["PlayerId"] = friend.PlayerId });
		}
	}
}
