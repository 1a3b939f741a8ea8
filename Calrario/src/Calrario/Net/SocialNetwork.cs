/*
 * Client side of the friends and presence channel. Outgoing requests are dictionaries tagged with
 * a command id under "c" and sent through GameNetwork's packet sender via the singleton I.
 * Incoming packets are dispatched by that same "c" value into GlobalModel.socialModel, while lobby
 * joins and sit-downs are turned into location updates for friends. Presence properties already
 * sent are remembered in sentProps. Later updates carry only keys whose values changed, and the
 * whole set is re-sent once after each connect.
 */
using System.Collections.Generic;
using Calrario.Model;

namespace Calrario.Net
{
	public class SocialNetwork
	{

		/// <summary>
		/// Command ids placed under "c"; CMD_TARGET_PROPERTY and CMD_MSG are both 237, so those two
		/// requests go out with the same id.
		/// </summary>
		public const int CMD_CHANNEL_PROPERTY   = 232;
    	public const int CMD_FRIENDLIST			= 233;
    	public const int CMD_UPDATEFRIENDSHIP  	= 234;
    	public const int CMD_BLOCKED_FRIENDLIST = 238;
		public const int CMD_TARGET_PROPERTY    = 237;
		public const int CMD_MSG                = 237;
	

		/// <summary>
		/// Shared instance used by the static send helpers.
		/// </summary>
		public static SocialNetwork I = new SocialNetwork();

		/// <summary>
		/// Stays true after the first friend-list request until resetListRequests clears it, so
		/// onConnect does its work only once per reset.
		/// </summary>
		private bool sentFriendListRequest;
		/// <summary>
		/// Accumulated presence properties last sent to the player's own "f/&lt;id&gt;" channel;
		/// used for change detection and for re-sending after a reconnect.
		/// </summary>
		private static Velleza.Dynamic sentProps  = new Velleza.Dynamic();

		/// <summary>
		/// Friendship operations: negative values undo a relation, positive values create one.
		/// </summary>
		public const int OP_DENY_FRIENDREQUEST	=-1;
		public const int OP_REMOVE_FRIEND		=-2;
		public const int OP_UNBLOCK_PLAYER		=-3;
		public const int OP_ADD_FRIEND			= 1;
		public const int OP_ACCEPT_FRIENDREQUEST= 2;
    	public const int OP_BLOCK_PLAYER		= 3;

		public const int OP_NEWMESSAGE	= 11;

		/// <summary>
		/// Requests the friend list, then re-sends every remembered presence property to the
		/// player's own channel. This is guarded by sentFriendListRequest, so repeated connects
		/// before a reset send nothing.
		/// </summary>
		public void onConnect()
		{
            if (!sentFriendListRequest)
            {
                sentFriendListRequest = true;
                sendFriendListRequest(null);
                if (sentProps != null)
                {
                    // The re-send works on a copy, so filling in "loc" below does not change
                    // sentProps.
                    Velleza.Dynamic props = new Velleza.Dynamic().AddAll(sentProps);
                    string loc = props.ToString("loc");
                    // If no location was ever sent, the current lobby id is used, so friends see
                    // where the player is right after connecting.
                    if (loc == null && GlobalModel.lobbyId != null)
                    {
                        loc = GlobalModel.lobbyId;
                        props["loc"] = loc;
                    }
                    sendPropertyUpdate("f/" + GlobalModel.myId.ToString(), props);
                }
            }
		}
		/// <summary>
		/// Dispatches an incoming message on its "c" command id. Ids that are not listed are
		/// ignored.
		/// </summary>
		public void onPacket(Velleza.Dynamic message)
		{		
			switch(message.ToInt("c"))
			{
				case CMD_CHANNEL_PROPERTY:
				{
					GlobalModel.socialModel.updateChannelProperty(message.ToString("s"), message.ToDynamic("p"));
					break;
				}
				
				case CMD_FRIENDLIST:
				{
					GlobalModel.socialModel.refreshFriendList(message["f"] as List<object>);
					break;
				}
				
				case CMD_BLOCKED_FRIENDLIST:
				{
					GlobalModel.socialModel.RefreshBlockedFriendList(message["bf"] as List<object>);
					break;
				}

				// Friends hear where the player is: the joined lobby, or lobby/table and the table he sits at.
				case GameNetwork.CMD_JOIN_LOBBY:
				{
					sendPropertyUpdateForFriends(new Velleza.Dynamic { {"loc", message.ToString("lobby")}, {"table", null} });
					break;
				}

				case GameNetwork.CMD_SITDOWN:
				{
					// For example, sitting at table 7 in lobby "L" sends loc "L/7" and table 7.
					int table = message.ToDynamic("table").ToInt("id");
					sendPropertyUpdateForFriends(new Velleza.Dynamic { {"loc", GlobalModel.lobbyId + "/" + table}, {"table", table} });
					break;
				}
			}
		}
	            
	    /// <summary>
	    /// Stamps the command id into args, creating an empty dictionary when none is given, and
	    /// hands it to GameNetwork. A caller's args object is modified in place.
	    /// </summary>
	    public void sendCommand(int command, Velleza.Dynamic args = null)
	    {
			if (args == null)
				args = new Velleza.Dynamic (); 
				
			args["c"] = command;
	        GameNetwork.I.sendPacket( args );
	    }
	    
	    public static void sendByInstance(int command, Velleza.Dynamic args)
	    {
			if ( SocialNetwork.I != null ) 
			{
	        	SocialNetwork.I.sendCommand(command, args);
			}
	    }

	    public static void sendFriendListRequest(Velleza.Dynamic args = null)
	    {
	        sendByInstance( CMD_FRIENDLIST, args );
	    }

	    /// <summary>
	    /// Wraps properties under "p" with the channel id under "s". A null properties value sends
	    /// nothing.
	    /// </summary>
	    public static void sendPropertyUpdate(string channelId, Velleza.Dynamic properties)
	    {
			if (properties != null)  
			{
	        	Velleza.Dynamic args = new Velleza.Dynamic
	        	{
					{"p", properties},
					{"s", channelId}
				};
				sendByInstance( CMD_CHANNEL_PROPERTY, args );
			}
	    }
	    
	    /// <summary>
	    /// Same layout as sendPropertyUpdate but sent with CMD_TARGET_PROPERTY.
	    /// </summary>
	    public static void sendTargetPropertyUpdate(string channelId, Velleza.Dynamic properties)
	    {
			if (properties != null)  
			{
	        	Velleza.Dynamic args = new Velleza.Dynamic
	        	{
					{"p", properties},
					{"s", channelId}
				};
				sendByInstance( CMD_TARGET_PROPERTY, args );
			}
	    }
	    
	    /// <summary>
	    /// Sends only the properties that differ from sentProps and records them there first. For
	    /// example, with sentProps {loc:"L"}, an update {loc:"L", table:null} sends just
	    /// {table:null}, and an identical repeat sends nothing.
	    /// </summary>
	    public static void sendPropertyUpdateForFriends(Velleza.Dynamic properties)
		{
			if (properties == null)
				return;
			Velleza.Dynamic newProps = getModifiedProperties(properties);
			if (newProps.Count == 0)
				return;

			sentProps.AddAll(newProps);
					                
            sendPropertyUpdate("f/" + GlobalModel.myId.ToString(), newProps);
		}
		
		/// <summary>
		/// A key counts as changed if it was never sent or its value differs by object.Equals,
		/// which also compares nulls, so an explicit null differs from an absent key.
		/// </summary>
		private static Velleza.Dynamic getModifiedProperties(Velleza.Dynamic properties)
		{
			Velleza.Dynamic newProps = new Velleza.Dynamic();
			foreach(string key in properties.Keys)
			{
				if (!sentProps.ContainsKey(key) || !Equals(sentProps[key], properties[key]))
					newProps[key] = properties[key];
			}
			return newProps;
		} 

	    /// <summary>
	    /// Sends a friendship operation (one of the OP_ values) for the target player id.
	    /// </summary>
	    public static void sendFriendshipUpdate(long target, int opId)
	    {
	        sendByInstance( CMD_UPDATEFRIENDSHIP, 
	                        new Velleza.Dynamic { {"op", opId}, {"target", target} } );
	    }

	    /// <summary>
	    /// Lets the next onConnect request the friend list and re-send presence again.
	    /// </summary>
	    public void resetListRequests()
	    {
	        sentFriendListRequest = false;
	    }
	    
	    /// <summary>
	    /// Sends opId and target with command id CMD_MSG.
	    /// </summary>
	    public static void Message(long target, int opId)
	    {
	        sendByInstance( CMD_MSG, 
	                        new Velleza.Dynamic { {"op", opId}, {"target", target} } );
	    }

        /// <summary>
        /// Maps a RELATION_OPCODES value to the matching friendship request and updates the local
        /// social model right away, without waiting for a server reply. Blocking needs profile to
        /// add the player to the blocked list. Accepting a request changes nothing locally. Unknown
        /// codes do nothing.
        /// </summary>
        public static void ConnectingPlayers(int OpCode, int targetId, ProfileModel profile = null)
        {
            switch ((RELATION_OPCODES)OpCode)
            {
                case RELATION_OPCODES.ADDFRIEND:
                    SocialNetwork.sendFriendshipUpdate(targetId, OP_ADD_FRIEND);
                    GlobalModel.socialModel.RemoveFromBlockedList(targetId);
                    break;
                case RELATION_OPCODES.REMOVEFRIEND:
                    SocialNetwork.sendFriendshipUpdate(targetId, OP_REMOVE_FRIEND);
                    GlobalModel.socialModel.removeFriendById(targetId);
                    break;
                case RELATION_OPCODES.ACCEPTREQUEST:
                    SocialNetwork.sendFriendshipUpdate(targetId, OP_ACCEPT_FRIENDREQUEST);
                    break;
                case RELATION_OPCODES.DENYREQUEST:
                    SocialNetwork.sendFriendshipUpdate(targetId, OP_DENY_FRIENDREQUEST);
                    GlobalModel.socialModel.removeFriendById(targetId);
                    GlobalModel.socialModel.updateLastPlayed();
                    break;
                case RELATION_OPCODES.BLOCKFRIEND:
                    SocialNetwork.sendFriendshipUpdate(targetId, OP_BLOCK_PLAYER);
                    GlobalModel.socialModel.removeFriendById(targetId);
                    GlobalModel.socialModel.AddToBlockedFriendList(profile);
                    break;
                case RELATION_OPCODES.UNBLOCKFRIEND:
                    SocialNetwork.sendFriendshipUpdate(targetId, OP_UNBLOCK_PLAYER);
                    GlobalModel.socialModel.UnBlockById(targetId);
                    break;
            }
        }
		
	}
}
