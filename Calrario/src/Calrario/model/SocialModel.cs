/*
 * Keeps the player's friend, blocked and recently played lists in step with server payloads and
 * stored preferences. Mutating methods edit a list in place, then ask the shared
 * CalrarioController instance to redraw its view; blocking changes are mirrored into BlockManager
 * by id. The last-played list is loaded from UserPreferences, updated after games, written back,
 * then enriched with current friend details.
 */
namespace Calrario.Model
{
	public class SocialModel
	{
		public System.Collections.Generic.List<FriendModel> friends = new System.Collections.Generic.List<FriendModel>();

		/// <summary>
		/// Relation codes; of these, only REL_NOTHING is used here, as the "rel" value of the
		/// removal payload in updateChannelProperty.
		/// </summary>
		public const int REL_REQUESTED = 0;

		public const int REL_FRIEND = 1;

		public const int REL_BLOCKED = 2;

		public const int REL_PENDING = 3;

		public const int REL_NOTHING = 4;

		public System.Collections.Generic.List<FriendModel> BlockedFriends = new System.Collections.Generic.List<FriendModel>();

		public System.Collections.Generic.List<Velleza.Dynamic> nonAppFriends;

		public System.Collections.Generic.List<FriendModel> lastPlayed;

		/// <summary>
		/// Cap on lastPlayed size enforced in addToLastPlayed; with 99, the list never grows past
		/// 99 entries.
		/// </summary>
		public int LastPlayedStoreLimit = 99;

		public System.Collections.Generic.List<FriendModel> SortedFriends
		{
			get
			{
				// Sorts pending requests first, then online friends, then by ascending LastLogin,
				// and finally by descending UnreadCount; a new list is built on each read.
				return System.Linq.Enumerable.ToList<FriendModel>(System.Linq.Enumerable.ThenByDescending<FriendModel, int>(System.Linq.Enumerable.ThenBy<FriendModel, long>(System.Linq.Enumerable.ThenBy<FriendModel, int>(System.Linq.Enumerable.OrderBy<FriendModel, int>(friends, fr => fr.IsPending ? 0 : 1), fr => Velleza.TypeExtensions.ToBool(fr.Online) ? 0 : 1), fr => fr.LastLogin), fr => fr.UnreadCount));
			}
		}

		public SocialModel()
		{
			lastPlayed = UserPreferences.LastPlayed;
		}

		public void refreshFriendList(System.Collections.Generic.List<object> list)
		{
			friends.Clear();
			list.ForEach(delegate(object o)
			{
				friends.Add(Velleza.JsonModel.Deserialize<FriendModel>(o));
			});
			CalrarioController.instance.refreshFriendList();
		}

		public void RefreshBlockedFriendList(System.Collections.Generic.List<object> list)
		{
			BlockedFriends.Clear();
			list.ForEach(delegate(object o)
			{
				FriendModel friendModel;
				BlockedFriends.Add(friendModel = Velleza.JsonModel.Deserialize<FriendModel>(o));
				BlockManager.AddId(friendModel.PlayerId);
			});
			CalrarioController.instance.RefreshBlockedFriendList();
		}

		public void RemoveFromBlockedList(long id)
		{
			// Drops the entry from the blocked list only; BlockManager is not told, unlike
			// UnBlockById.
			int index = BlockedFriends.FindIndex(f => f.PlayerId == id);
			if (index != -1)
			{
				BlockedFriends.RemoveAt(index);
				CalrarioController.instance.RefreshBlockedFriendList();
			}
		}

		public void UnBlockById(long id)
		{
			int index = BlockedFriends.FindIndex(f => f.PlayerId == id);
			if (index != -1)
			{
				// Keeps the entry in BlockedFriends but marks it unrelated and removes its id from
				// BlockManager.
				BlockedFriends[index].RelationTypeId = ProfileModel.RelationType.Nothing;
				BlockManager.RemoveId(id);
				CalrarioController.instance.RefreshBlockedFriendList();
			}
		}

		public void addToLastPlayed(System.Collections.Generic.List<object> seats, int mySeat, int winnerSeat)
		{
			for (int seat = 0; seat < seats.Count; seat++)
			{
				if (Velleza.TypeExtensions.ToString(seats[seat], "name") != null && Velleza.TypeExtensions.ToLong(seats[seat], "id") != GlobalModel.myId)
				{
					FriendModel friendModel = new FriendModel
					{
						PlayerId = Velleza.TypeExtensions.ToLong(seats[seat], "id"),
						AvatarId = Velleza.TypeExtensions.ToLong(seats[seat], "avatar"),
						FacebookId = Velleza.TypeExtensions.ToLong(seats[seat], "faceId"),
						Nick = Velleza.TypeExtensions.ToString(seats[seat], "name"),
						LastPlayed = System.DateTime.Now.ToString(),
						RelationTypeId = ProfileModel.RelationType.Nothing
					};
					// If the local player won, each other player gets one loss; otherwise only the
					// winning seat gets one win, and the remaining losers get nothing.
					if (mySeat == winnerSeat)
					{
						friendModel.LostCount = 1;
					}
					else if (seat == winnerSeat)
					{
						friendModel.WinCount = 1;
					}
					// An existing entry for the same player is folded in: its counts are added and
					// it is removed, so the player moves to the front.
					for (int i = 0; i < lastPlayed.Count; i++)
					{
						if (lastPlayed[i].PlayerId == friendModel.PlayerId)
						{
							friendModel.WinCount += lastPlayed[i].WinCount;
							friendModel.LostCount += lastPlayed[i].LostCount;
							lastPlayed.RemoveAt(i);
							break;
						}
					}
					// Makes room before inserting: with a limit of 99 and 99 entries, the last
					// (least recent) entry is removed and the new one takes index 0.
					if (lastPlayed.Count > LastPlayedStoreLimit - 1)
					{
						lastPlayed.RemoveAt(lastPlayed.Count - 1);
					}
					lastPlayed.Insert(0, friendModel);
				}
			}
			// Persists the whole list, then refreshes names and relations from the friend list.
			UserPreferences.LastPlayed = lastPlayed;
			updateLastPlayed();
		}

		public void AddToBlockedFriendList(ProfileModel friend)
		{
			FriendModel item = new FriendModel
			{
				PlayerId = friend.PlayerId,
				AvatarId = friend.AvatarId,
				FacebookId = friend.FacebookId,
				Nick = friend.Nick,
				RelationTypeId = ProfileModel.RelationType.Blocked
			};
			BlockManager.AddId(friend.PlayerId);
			BlockedFriends.Add(item);
			CalrarioController.instance.RefreshBlockedFriendList();
		}

		public void updateLastPlayed()
		{
			// Copies current nick, avatar, Facebook id and relation from matching friends into
			// last-played entries; non-friends keep their stored details.
			for (int i = 0; i < lastPlayed.Count; i++)
			{
				for (int j = 0; j < friends.Count; j++)
				{
					if (lastPlayed[i].PlayerId == friends[j].PlayerId)
					{
						lastPlayed[i].Nick = friends[j].Nick;
						lastPlayed[i].AvatarId = friends[j].AvatarId;
						lastPlayed[i].FacebookId = friends[j].FacebookId;
						lastPlayed[i].RelationTypeId = friends[j].RelationTypeId;
						break;
					}
				}
			}
			CalrarioController.instance.refreshLastPlayedList();
		}

		public void setLastPlayed()
		{
			lastPlayed = UserPreferences.LastPlayed;
		}

		public FriendModel findFriendById(long id)
		{
			return friends.Find(f => f.PlayerId == id);
		}

		public bool isMyFriend(long id)
		{
			return findFriendById(id) != null;
		}

		public void removeFriendById(long id)
		{
			int index = friends.FindIndex(f => f.PlayerId == id);
			if (index != -1)
			{
				friends.RemoveAt(index);
				CalrarioController.instance.refreshFriendList();
			}
		}

		public void TryAddFriend(Velleza.Dynamic props)
		{
			// Adds only when no friend has the payload's "id", so duplicates are ignored.
			if (!isMyFriend(Velleza.TypeExtensions.ToLong(props, "id")))
			{
				FriendModel friendModel = Velleza.JsonModel.Deserialize<FriendModel>(props);
				friends.Add(friendModel);
				CalrarioController.instance.refreshFriend(friendModel, props);
			}
		}

		public void updateChannelProperty(string channelId, Velleza.Dynamic props)
		{
			if (channelId == null)
			{
				return;
			}
			// Expects ids of the form "f/<number>"; anything else returns without notifying the
			// controller.
			string[] parts = channelId.Split('/');
			if (parts.Length != 2)
			{
				return;
			}
			if (parts[0] != "f")
			{
				return;
			}
			// A null payload means the friend was removed: the entry is dropped and the controller
			// gets a synthetic payload with rel REL_NOTHING and the id.
			if (props == null)
			{
				int friendId = int.Parse(parts[1]);
				Velleza.Dynamic removal = new Velleza.Dynamic
				{
					["rel"] = REL_NOTHING,
					["id"] = friendId
				};
				removeFriendById(friendId);
				CalrarioController.instance.refreshFriend(null, removal);
			}
			else
			{
				FriendModel friendModel = findFriendById(int.Parse(parts[1]));
				if (friendModel != null)
				{
					// Presence-only updates lack "online": online is inferred from whether "loc"
					// is present, and login is set to 0 before merging.
					if (!props.ContainsKey("online"))
					{
						props.Add("online", props.ContainsKey("loc"));
						props.Add("login", 0);
					}
					friendModel.Deserialize(props);
					CalrarioController.instance.refreshFriend(friendModel, props);
				}
				else
				{
					friendModel = Velleza.JsonModel.Deserialize<FriendModel>(props);
					friends.Add(friendModel);
					CalrarioController.instance.refreshFriend(friendModel, props);
				}
			}
			updateLastPlayed();
		}
	}
}
