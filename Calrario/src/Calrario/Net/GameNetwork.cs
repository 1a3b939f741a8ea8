using System;
using Velleza;

namespace Calrario.Net
{
	/// <summary>
	/// The client of the game server: packets over a TCPSocket, each a 2-byte big-endian size and
	/// one Codec-encoded object whose "c" is the command. Incoming packets reach the game thread
	/// and go on to SocialNetwork.
	/// </summary>
	public partial class GameNetwork
	{
		public const int CMD_LOGIN = 1;

		public static GameNetwork I = new GameNetwork();

		/// <summary>True from a send until the next packet arrives; PacketSendAt is its Platform.RealTime.</summary>
		public static bool PacketSend;
		public static long PacketSendAt;

		public Action OnConnect, OnDisconnect;

		TCPSocket socket;
		readonly Codec writer = new Codec(), reader = new Codec();

		public void connect(string host, int port) {
			close();
			socket = new TCPSocket {
				decodePacket = decodePacket,
				onPacket = onPacket,
				onConnect = () => OnConnect?.Invoke(),
				onDisconnect = () => {
					SocialNetwork.I.resetListRequests();
					OnDisconnect?.Invoke();
				}
			};
			socket.connect(host, port);
		}

		public void close() {
			socket?.close();
			socket = null;
		}

		/// <summary>Null, with nothing read, until the whole packet is in.</summary>
		object decodePacket(ByteArray input) {
			if (input.Available < 2) return null;
			int size = (input.Buffer[input.Position] << 8) | input.Buffer[input.Position + 1];
			if (input.Available < size + 2) return null;
			input.Position += 2;
			int end = input.Position + size;
			object packet = reader.decode(input);
			input.Position = end;
			return packet;
		}

		void onPacket(Dynamic packet) {
			PacketSend = false;
			if (packet.ToInt("c") == (int)message.MasterMessage && packet.ToInt("t") == (int)message.Profile) {
				onProfile(packet);
				return;
			}
			if (packet.ToInt("c") == CMD_LOGIN)
				onLogin(packet);
			onLobbyPacket(packet);
			SocialNetwork.I.onPacket(packet);
			onRewardPacket(packet);
		}

		public void sendPacket(Dynamic packet) {
			if (socket == null) return;
			PacketSend = true;
			PacketSendAt = Platform.RealTime;
			socket.write(writer.encode(packet));
		}

		public static void sendByInstance(int command, Dynamic args) {
			if (args == null) args = new Dynamic();
			args["c"] = command;
			I.sendPacket(args);
		}

		/// <summary>Logs in as the device's key; the answer carries the player (see onLogin).</summary>
		public static void sendLogin(string key, LoginType type) {
			sendByInstance(CMD_LOGIN, new Dynamic { { "key", key }, { "type", (int)type } });
		}
	}
}
