/*
 * Builds and caches the players that can be invited to a table. Init stores each new list in the
 * static availableList, and it either requests available players from the server or reuses the
 * cache inside the check window. Refresh merges free online friends with decoded server entries
 * and keeps their invite times. InviteToTable stamps the time, republishes the cache and sends the
 * invite.
 */
using System;
using System.Collections.Generic;
using Velleza;
using Calrario.Core;
using Calrario.Model;

using Calrario.Net;

namespace Calrario.Module
{
	public class TableInviteModule : ListModule
	{
		public static bool IncludeFriends { get; set; }
		public Binding Tab = new Binding((int)Player.Tab.Select);
		public Action<Sprite2D> OnLoaded;
		public Action<Sprite2D> OnError;
		public static List<TableInviteModel> availableList = new List<TableInviteModel>();
		public const string TableInviteListTag = "TableInviteList";
		internal static float LastCheckTime = 0;
		private const int CheckThreshold = 10;


        public override void Init()
		{
			SetupListBinding(TableInviteListTag);
			if (ListBinding != null)
			{
				ListBinding.OnChange = (sender, value, old) =>
				{
					OnLoaded?.Invoke(this);
					availableList = value as List<TableInviteModel>;
					return true;
				};

				// The timer is divided by 1000 before the comparison, so it is treated as
				// milliseconds, and a LastCheckTime of 0 forces the first request. E.g. last 5000,
				// now 16000: (16000-5000)/1000 = 11 > 10, so the server is asked again.
				if (((Platform.GetActualTimer() - LastCheckTime) / 1000) > CheckThreshold || LastCheckTime == 0)
				{
					GameNetwork.sendGetAvailablePlayers();
					LastCheckTime = Platform.GetActualTimer();
				}
				else
				{
					ListBinding.Value = availableList;
				}
			}
		}

		public static List<TableInviteModel> Refresh(List<object> list)
		{
			List<TableInviteModel> returnList = new List<TableInviteModel>();
			if (IncludeFriends)
			{
				List<FriendModel> friendList = GlobalModel.socialModel.friends.FindAll(f => f.Online == true);
				for (int i = 0; i < friendList.Count; i++)
				{
					TableInviteModel tempModel = new TableInviteModel();
					FriendModel fModel = friendList[i];
					// Only friends who are not at a table are offered.
					if (fModel.TableId == null)
					{
						tempModel.AvatarId = fModel.AvatarId;
						tempModel.FacebookId = fModel.FacebookId;
						tempModel.Nick = fModel.Nick;
						tempModel.Money = fModel.Money;
						tempModel.PlayerId = fModel.PlayerId;
						tempModel.Country = fModel.Country;
						tempModel.Level = fModel.LevelId;
						tempModel.IsGinner = fModel.IsGinner;
						tempModel.IsFriend = true;
						tempModel.LastInviteTime = 0;
						returnList.Add(tempModel);
					}
				}
            }
			for (int i = 0; i < list.Count; i++)
			{
				TableInviteModel model = new TableInviteModel();
				model.Decode(list[i]);
                // Friends are added first, so a server entry with the same PlayerId is dropped and
                // the friend entry wins.
                TableInviteModel playerInvite = returnList.Find(invite => invite.PlayerId == model.PlayerId);
				if (playerInvite == null)
				{
					returnList.Add(model);
				}
			}
			// Copies each cached LastInviteTime onto the rebuilt entries with matching PlayerId,
			// so stamps set by InviteToTable survive a rebuild.
			for (int i = 0; i < availableList.Count; i++)
			{
				for (int j = 0; j < returnList.Count; j++)
				{
					TableInviteModel playerInfo = returnList[j];
					if (availableList[i].PlayerId == playerInfo.PlayerId)
					{
						playerInfo.LastInviteTime = availableList[i].LastInviteTime;
					}
				}
			}
			return returnList;
		}

		public void InviteToTable(TableInviteModel player)
		{
			// The stamp is on the model object itself, so it reaches the cache only when this
			// object is in availableList.
			player.LastInviteTime = Platform.GetActualTimer();
			ListBinding.Value = availableList;
			GameNetwork.sendTableInvite(player.PlayerId);
		}
	}
}
