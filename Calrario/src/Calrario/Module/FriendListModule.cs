/*
 * Shows the player's friends as a list bound to the social model's sorted friends, and keeps a
 * separate friend-count binding in step with it. Init first starts a Facebook friend merge, then
 * binds the list under FriendListTag, fills it and raises OnLoaded. The merge is skipped when the
 * same player id as the last merge is still logged in. ConnectingPlayers passes an opcode on to
 * SocialNetwork, with a profile copied from the cached friend or null when the id is not in the
 * friend list.
 */
using Calrario.Model;
using System;
using Calrario.Net;
using Velleza;
using Velleza.Plugin.Facebook;

namespace Calrario.Module
{
    public class FriendListModule : ListModule
    {
        public bool Polling;

        public Action<Sprite2D> OnChange;
        public Action<Sprite2D> OnLoaded;

        public Binding Current = new Binding(0);
        public Binding FriendCount = new Binding(GlobalModel.socialModel.friends.Count);
        public const string FriendListTag = "FriendListModule:FriendList";
        /// <summary>
        /// Static, so it is shared by every instance and survives a re-Init; starts at 0.
        /// </summary>
        private static int _lastMergedPlayerId = 0;

        public override void Init()
        {
            // This async void call returns at its first await, so the list binding below is set up
            // before the merge finishes.
            MergeFacebookFriends();

            SetupListBinding(FriendListTag);

            if (ListBinding != null)
            {
                ListBinding.Value = GlobalModel.socialModel.SortedFriends;
                FriendCount.Value = GlobalModel.socialModel.friends.Count;
                OnLoaded?.Invoke(this);
                // Assigned with =, so this replaces any handler already on the binding rather than
                // adding to it.
                ListBinding.OnChange = (sender, value, old) =>
                {
                    FriendCount.Value = GlobalModel.socialModel.friends.Count;
                    return true;
                };
            }
        }

        public void ConnectingPlayers(int OpCode, int targetId)
        {
            FriendModel friend = GlobalModel.socialModel.findFriendById(targetId);
            SocialNetwork.ConnectingPlayers(OpCode, targetId, friend == null ? null : new ProfileModel { PlayerId = friend.PlayerId, AvatarId = friend.AvatarId, FacebookId = friend.FacebookId, Nick = friend.Nick });
        }

        private async void MergeFacebookFriends()
        {
            if (_lastMergedPlayerId == GlobalModel.myId)
                return;

            // Recorded before the await, so a second Init while the Facebook request is pending
            // does not start a second merge.
            _lastMergedPlayerId = GlobalModel.myId;

            if (UserPreferences.LastLoginType == LoginType.Facebook && FbHelper.HasAccessTo("user_friends"))
            {
                string friendIds = await FbHelper.GetFriendList();
                if (!String.IsNullOrEmpty(friendIds))
                {
                    await Api.MergeFbFriends(friendIds, GlobalModel.myId);
                    SocialNetwork.sendFriendListRequest();
                }
            }
        }
    }
}
