/*
 * Keeps friend counts as bindings, seeded from GlobalModel when the object is built and recomputed
 * by Refresh whenever the friend list or the blocked list is dispatched under its tag. Refresh
 * fires OnChange only when the online plus requested total has changed and is still above zero,
 * and it fires OnRefresh every time.
 */
using System;
using Velleza;
using Calrario.Model;

namespace Calrario.Module
{
	public class FriendCountModule : UISprite, IBindingContext
	{
        public Binding FriendList = new Binding(null, FriendListModule.FriendListTag);
        public Binding BlockedList = new Binding(null, BlockedFriendListModule.BlockedFriendListTag);
        public Binding OnlineFriendCount = new Binding(GlobalModel.OnlineFriendCount);
        public Binding OnlineNotPendingFriendCount = new Binding(GlobalModel.OnlineNotPendingFriendCount);
        public Binding RequestedFriendCount = new Binding(GlobalModel.RequestedFriendCount);
        public Binding RequestedFriendCountAny = new Binding(GlobalModel.RequestedFriendCountAny);
        /// <summary>
        /// The offline counts are derived. With 10 friends and 3 online, OfflineFriendCount is 7.
        /// With 10 friends, 2 online not pending and 1 requested, OfflineNotPendingFriendCount is
        /// also 7.
        /// </summary>
        public Binding OfflineFriendCount = new Binding(GlobalModel.socialModel.friends.Count - GlobalModel.OnlineFriendCount);
        public Binding OfflineNotPendingFriendCount = new Binding(GlobalModel.socialModel.friends.Count - GlobalModel.OnlineNotPendingFriendCount - GlobalModel.RequestedFriendCountAny);
        public Binding FriendCount = new Binding(GlobalModel.socialModel.friends.Count);
        public Binding LastPlayedCount = new Binding(GlobalModel.socialModel.lastPlayed.Count);
        public Binding BlockedFriendCount = new Binding(GlobalModel.socialModel.BlockedFriends.Count);

        public Action<Sprite2D> OnChange;
        public Action<Sprite2D> OnRefresh;
        
        public override void Init()
        {
            base.Init();

            FriendList.OnChange += (sender, val, old) =>
            {
                Refresh();
                return true;
            };
            BlockedList.OnChange += (sender, val, old) =>
            {
                Refresh();
                return true;
            };
        }
        
        void Refresh()
        {
            // The previous total is read from the bindings before they are overwritten below, so
            // it reflects the last Refresh or the values seeded at construction.
            int onlineCount = OnlineFriendCount.Value.ToInt() + RequestedFriendCount.Value.ToInt();

            OnlineFriendCount.Value = GlobalModel.OnlineFriendCount;
            OnlineNotPendingFriendCount.Value = GlobalModel.OnlineNotPendingFriendCount;
            RequestedFriendCount.Value = GlobalModel.RequestedFriendCount;
            RequestedFriendCountAny.Value = GlobalModel.RequestedFriendCountAny;
            OfflineFriendCount.Value = GlobalModel.socialModel.friends.Count - GlobalModel.OnlineFriendCount;
            OfflineNotPendingFriendCount.Value = GlobalModel.socialModel.friends.Count - GlobalModel.OnlineNotPendingFriendCount - GlobalModel.RequestedFriendCountAny;
            FriendCount.Value = GlobalModel.socialModel.friends.Count;
            LastPlayedCount.Value = GlobalModel.socialModel.lastPlayed.Count;
            BlockedFriendCount.Value = GlobalModel.socialModel.BlockedFriends.Count;

            // Example: 2 online and 1 requested before, then 3 and 1 now, compares 3 against 4 and
            // fires OnChange. Dropping to 0 and 0 changes the total but fires nothing.
            if (onlineCount != (GlobalModel.OnlineFriendCount + GlobalModel.RequestedFriendCount) &&
                (GlobalModel.RequestedFriendCount + GlobalModel.OnlineFriendCount) > 0)
            {
                OnChange?.Invoke(this);   
            }
            OnRefresh?.Invoke(this);
        }
	}
}
