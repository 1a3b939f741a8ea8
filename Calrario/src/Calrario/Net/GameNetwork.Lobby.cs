using System.Collections.Generic;
using Calrario.Model;
using Calrario.Module;
using Velleza;

namespace Calrario.Net
{
	/// <summary>The lobby and table packets: lobbies, tables, seats, invites, table chat and money.</summary>
	public partial class GameNetwork
	{
		public const int CMD_LOBBY_LIST = 20, CMD_JOIN_LOBBY = 21, CMD_TABLE_LIST = 22, CMD_SITDOWN = 23,
			CMD_AVAILABLE_PLAYERS = 24, CMD_TABLE_INVITE = 25, CMD_TABLE_CHAT = 26, CMD_MONEY = 27;

		public static void sendGetLobbyList() {
			sendByInstance(CMD_LOBBY_LIST, null);
		}

		public static void sendJoinLobby(string lobbyId) {
			sendByInstance(CMD_JOIN_LOBBY, new Dynamic { { "lobby", lobbyId } });
		}

		/// <summary>The tables of the joined lobby.</summary>
		public static void sendGetTableList() {
			sendByInstance(CMD_TABLE_LIST, null);
		}

		/// <summary>Sits at a seat of the table at tableIndex in tableList; an empty table (id -1) is opened.</summary>
		public static void sendSitdown(string lobbyId, int tableIndex, int seat, Dynamic args = null) {
			args = args ?? new Dynamic();
			args["lobby"] = lobbyId;
			args["table"] = GlobalModel.tableList[tableIndex].ToInt("id");
			args["seat"] = seat;
			sendByInstance(CMD_SITDOWN, args);
		}

		public static void sendGetAvailablePlayers() {
			sendByInstance(CMD_AVAILABLE_PLAYERS, null);
		}

		public static void sendTableInvite(long playerId) {
			sendByInstance(CMD_TABLE_INVITE, new Dynamic { { "target", playerId } });
		}

		/// <summary>Hands each lobby and table packet to the model and to the modules' tags.</summary>
		static void onLobbyPacket(Dynamic packet) {
			switch (packet.ToInt("c")) {
				case CMD_LOGIN:
					loadProducts();
					break;
				case CMD_LOBBY_LIST:
					GlobalModel.lobbyList = packet.ToList<object>("l");
					Binding.DispatchByTag(LobbyListModule.LobbyListTag, GlobalModel.lobbyList);
					break;
				case CMD_JOIN_LOBBY:
					GlobalModel.joinedLobby(packet.ToString("lobby"));
					break;
				case CMD_TABLE_LIST:
					GlobalModel.tableList = packet.ToList<object>("t");
					Binding.DispatchByTag(TableListModule.TableListTag, GlobalModel.tableList);
					break;
				case CMD_SITDOWN:
					GlobalModel.tableModel.seats = packet.ToDynamic("table").ToList<object>("seats");
					GlobalModel.tableModel.mySeat = GlobalModel.tableModel.seats.FindIndex(s => s.ToLong("id") == GlobalModel.myId);
					GlobalModel.tableModel.Playing = packet.ToDynamic("table").ToBool("playing");
					break;
				case CMD_AVAILABLE_PLAYERS:
					Binding.DispatchByTag(TableInviteModule.TableInviteListTag, TableInviteModule.Refresh(packet.ToList<object>("p")));
					break;
				case CMD_TABLE_INVITE:
					Notification.Singleton?.ShowInvite(packet);
					break;
				case CMD_TABLE_CHAT:
					Binding.DispatchByTag(TableChatModule.TableChatTag, packet);
					break;
				case CMD_MONEY:
					GlobalModel.myMoney = packet.ToLong("money");
					Binding.DispatchByTag(LobbyListModule.MoneyUpdateTag, true);
					break;
			}
		}

		/// <summary>The store's products, which the table list names as a lobby's minimum product.</summary>
		static async void loadProducts() {
			ProductModel.ProductList = await Api.Products() ?? ProductModel.ProductList;
		}
	}
}
