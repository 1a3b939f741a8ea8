/*
 * Shows the social model's blocked friends as a list with a live count. Init seeds the list and
 * count, fires OnLoaded, then recounts on every list change; ConnectingPlayers forwards its op
 * code and target to the social network.
 */
using System;
using Velleza;
using Calrario.Model;
using Calrario.Net;

namespace Calrario.Module
{
	public class BlockedFriendListModule : ListModule
	{
        public const string BlockedFriendListTag = "BlockedFriendListModule:BlockedFriendList";
        public Binding BlockedCount = new Binding(GlobalModel.socialModel.BlockedFriends.Count);
        public Action<Sprite2D> OnLoaded;

        public override void Init ()
		{
			SetupListBinding (BlockedFriendListTag);
			if (ListBinding != null) 
			{
				ListBinding.Value = GlobalModel.socialModel.BlockedFriends;
				BlockedCount.Value = GlobalModel.socialModel.BlockedFriends.Count;
				OnLoaded?.Invoke(this);
				
				ListBinding.OnChange = (sender, value, old) => 
				{
					// The count is read from the model, not from value, so it follows the model's
					// list.
					BlockedCount.Value = GlobalModel.socialModel.BlockedFriends.Count;
					return true;
				};
			}
		}

		public void ConnectingPlayers (int OpCode, int targetId)
		{
			SocialNetwork.ConnectingPlayers (OpCode, targetId, null);
		}
	}
}
