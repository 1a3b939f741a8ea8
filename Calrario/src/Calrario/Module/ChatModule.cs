/*
 * Shows one message thread, either with a friend or with the contact thread under id 0. Setting
 * FriendId calls Update, which fetches the thread, builds display rows with date separators,
 * publishes the count and the rows, then clears the matching unread counter. Sending appends a
 * local copy of the message and rebuilds the rows without fetching again. Init must run first,
 * because it creates the message list that ClearMessages and SendMessageCall use.
 */
using System;
using System.Collections.Generic;
using Velleza;
using Calrario.Net;
using Calrario.Model;

namespace Calrario.Module
{
	public class ChatModule : ListModule
	{
		public const string ChatTag = "ChatModule:Chat";
		/// <summary>
		/// Holds the friend whose chat is active; while it is non-null, Update only fetches when
		/// its PlayerId equals FriendId.
		/// </summary>
		public Binding ActiveFriend = new Binding(null, ChatTag);
		public Binding CurrentFriend = new Binding();
		public Binding FriendList = new Binding(GlobalModel.socialModel.friends, FriendListModule.FriendListTag);
		public Binding FriendAvatar = new Binding();
		public Binding MyAvatar = new Binding(value: GlobalModel.myAvatarId);
		public Binding MyNick = new Binding(value:GlobalModel.myNick);
		public Binding MessageCount = new Binding(value: 0);

		/// <summary>
		/// Id of the thread being fetched, or -1 when none is; FriendId is never -1, because the
		/// setter maps -1 to 0.
		/// </summary>
		private long _currentFetchingFriendId = -1;
		private long _friendId = -99;
		public long FriendId
		{
			get
			{
				return _friendId;
			}
			set
			{
				// -1 and 0 map to 0, the contact thread. Any other id that is not a known friend is
				// ignored, so FriendId keeps its old value and no fetch starts.
				if(value != _friendId)
				{
					if(value == -1 || value == 0)
					{
						_friendId = 0;
						Update();
						return;
					}
					FriendModel friend  = GlobalModel.socialModel.findFriendById(value);
					if (friend != null)
					{
						_friendId = friend.PlayerId;
						FriendAvatar.Value = friend.AvatarId;
						CurrentFriend.Value = friend;
						Update();
					}
				}
			}
		}

		public Action<Sprite2D> OnMessageSent;
		public Action<Sprite2D> OnUpdate;
        public Action<Sprite2D> OnNotFriend;
		private List<MessageModel> _messages;

		public override void Init()
		{
			SetupListBinding();
			_messages = new List<MessageModel>();

			// Without a script argument the contact thread 0 opens; the Update this triggers runs
			// before the handlers below are attached.
			FriendId = Script.Arg(0) == null ? 0 : Script.Arg(0).ToInt();

			ActiveFriend.OnChange += (sender, val, old) => {
				Update();
				return true;
			};

			// If FriendId is no longer found among the friends, OnNotFriend fires; otherwise
			// CurrentFriend gets the fresh model.
			FriendList.OnChange += (sender, val, old) =>
			{
                FriendModel friendModel = GlobalModel.socialModel.findFriendById(FriendId);
                if (friendModel == null)
				{
                    OnNotFriend?.Invoke(this);
                    return true;
				}
                CurrentFriend.Value = friendModel;
                return true;
			};
        }

		/// <summary>
		/// Fetches messages from server and notifies callbacks
		/// Also refreshes unread count
		/// </summary>
		public async void Update()
		{
			if (ActiveFriend.Value != null && ActiveFriend.Value.ToLong("PlayerId") != FriendId)
			{
				return;
			}

			// A repeat call for the thread whose fetch is still awaited returns at once.
			if(_currentFetchingFriendId == FriendId )
			{
				return;
			}
			
			_currentFetchingFriendId = FriendId;
			
			_messages = await Net.Api.FetchFriendMessages(FriendId);
			
			_currentFetchingFriendId = -1;

			MessageCount.Value = _messages.Count;
			ListBinding.Value = GenerateMessages(_messages);
			
			OnUpdate?.Invoke(this);
			
			RefreshUnread();
		}

		private List<MessageModel> GenerateMessages(List<MessageModel> list)
		{
			if(list.Count == 0)
			{
				return list;
			}
			
			List<MessageModel> returnList = new List<MessageModel>();
			string lastDate = "";
			
			for (int i = 0; i < list.Count; i++)
			{
				MessageModel message = list[i];
				
				// A date row is added whenever DaysAgo differs from the last one seen. Otherwise a
				// message from the same sender as the one before gets MessageId 0, which changes
				// the caller's objects too. Example: A and B from sender 5 today, then C
				// yesterday, gives [today row, A, B with MessageId 0, yesterday row, C].
				if (lastDate == null || lastDate != list[i].DaysAgo)
				{
					lastDate = list[i].DaysAgo;
					returnList.Add(new MessageModel() { Text = list[i].DaysAgo, IsDateRow = true });
				}
				else if (i > 0 && list[i - 1].SenderId == list[i].SenderId)
				{
					message.MessageId = 0;
					
				}
				returnList.Add(message);
			}

			return returnList;
		}

		public void SendMessage(string value = "")
		{
			GetInput(value, () =>
			{
				// The value argument only prefills the keyboard; the text sent is whatever the
				// keyboard holds when it closes, trimmed, and only if it is not blank.
				value = Keyboard.Text;
				if (!string.IsNullOrWhiteSpace(value))
				{
					SendMessageCall(value);
				}
			});
		}
		
		public void SendCustomMessage(string value = "")
		{
			if (!string.IsNullOrWhiteSpace(value))
			{
				SendMessageCall(value);
			}
		}
		
		public void ClearMessages()
		{
			// With nothing loaded no request is sent; otherwise the local list is emptied without
			// waiting for a reply.
			if(_messages.Count < 1)
			{
				return;
			}

			Net.Api.Message<object>(GlobalModel.myId, "dc", null, FriendId);
			ListBinding.Value = new List<MessageModel>();
			_messages = new List<MessageModel>();
		}

		static void GetInput(string value, Action action)
		{
			Keyboard.Type = KeyboardType.Normal;
			Keyboard.Text = value;
			Keyboard.Show(action);
        }

		public void RefreshUnread()
		{
            FriendModel friend = GlobalModel.socialModel.findFriendById(FriendId);
			if(friend != null)
			{
				friend.UnreadCount = 0;
			} else if( FriendId == 0){
                GlobalModel.UnreadContactMessageCount = 0;
			}

			Binding.DispatchByTag(FriendListModule.FriendListTag, GlobalModel.socialModel.SortedFriends);
		}

		public void SendMessageCall(string value)
		{
			Net.Api.Message<object>(GlobalModel.myId, "nm", value.Trim(), FriendId);
			SocialNetwork.sendTargetPropertyUpdate("f/"+FriendId, new Dynamic() { ["unreadcount"] = 1 });
			// The local copy has MessageId 1 and the local player as its sender.
			_messages.Add(new MessageModel() { Date = DateTime.Now.ToString("dd.MM.yyyy"), UtcDate = DateTime.UtcNow.ToString(), Sender = new Dynamic() { ["id"] = GlobalModel.myId }, MessageId = 1, Text = value.Trim() });
			ListBinding.Value = GenerateMessages(_messages);
			OnMessageSent?.Invoke(this);
		}
	}
}
