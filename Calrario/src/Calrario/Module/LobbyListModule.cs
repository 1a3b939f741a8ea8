/*
 * Binds the lobby list, the current lobby and money updates to the UI, and asks the server for the
 * lobby list again every RefreshFrequency. When the list first goes from empty to filled, the
 * requested lobby is dispatched under LobbyTag and OnLobbyListInitialized fires. JoinLobby checks
 * money before it sends a join. A player who cannot afford the lobby gets no join; instead an
 * empty list is dispatched to the table list.
 */
using Calrario.Model;
using System;
using System.Collections.Generic;
using Calrario.Net;
using Velleza;

namespace Calrario.Module
{
    public class LobbyListModule : ListModule
    {
        public const string LobbyTag = "LobbyListModule:Lobby";
        public const string LobbyListTag = "LobbyListModule:LobbyList";
        public const string CurrentLobbyTag = "LobbyListModule:CurrentLobby";
        public const string MoneyUpdateTag = "LobbyListModule:MoneyUpdate";
        public float RefreshFrequency = 30000;
        public Binding CurrentLobby = new Binding(new Dynamic()
        {
            ["Id"] = GlobalModel.LobbyIndex,
            ["Name"] = GlobalModel.lobbyName
        }, CurrentLobbyTag);
        public Binding Lobby = new Binding(GlobalModel.Lobby, LobbyTag);
        public Binding LobbyCount = new Binding(GlobalModel.lobbyList.Count);
        public Binding IsEligible = new Binding(true);
        public Binding MoneyUpdate = new Binding(true, MoneyUpdateTag);

        /// <summary>
        /// Starts at the current lobby, so selecting that same lobby does nothing unless force is
        /// set.
        /// </summary>
        internal int _pendingLobbyIndex = GlobalModel.LobbyIndex;

        public Action<Sprite2D> OnLobbyChange;
        public Action<Sprite2D> OnLobbyListInitialized;
        public Action<Sprite2D> OnLobbyJoining;
        public Action<Sprite2D> OnMoneyUpdate;

        public override void Init()
        {
            SetupListBinding(LobbyListTag);
            if (ListBinding != null)
            {
                ListBinding.Value = GlobalModel.lobbyList;
                // Added with +=, so earlier handlers on the binding keep running.
                ListBinding.OnChange += (sender, val, old) =>
                {
                    LobbyCount.Value = GlobalModel.lobbyList.Count;
                    // Both values are cast to List<object>, so the bound value must have that
                    // type.
                    if (((List<object>)old).Count == 0 && ((List<object>)val).Count > 0)
                    {
                        Binding.DispatchByTag(LobbyTag, GlobalModel.RequestedLobby);
                        OnLobbyListInitialized?.Invoke(this);
                    }

                    return true;
                };
            }

            MoneyUpdate.OnChange += (sender, val, old) =>
            {
                OnMoneyUpdate?.Invoke(this);
                return true;
            };

            CurrentLobby.OnChange += (sender, val, old) =>
            {
                OnLobbyChange?.Invoke(this);
                return true;
            };

            AddBehaviour(new PeriodicBehaviour(() =>
            {
                GameNetwork.sendGetLobbyList();
            }, RefreshFrequency));
        }

        public void JoinLobby(int index, bool force = false)
        {
            // Example with _pendingLobbyIndex 2 and 5 lobbies: index 2 is ignored, 3 proceeds, 5
            // is out of range. force skips every check, including the range check before the
            // indexer.
            if ((index != _pendingLobbyIndex && index >= 0 && index < GlobalModel.lobbyList.Count) || force)
            {
                string lobbyId = GlobalModel.lobbyList[index].ToString("id");
                GlobalModel.RequestedLobbyId = lobbyId;
                IsEligible.Value = GlobalModel.hasEnoughMoneyForLobby(lobbyId);
                if ((bool)IsEligible.Value)
                {
                    OnLobbyJoining?.Invoke(this);
                    GameNetwork.sendJoinLobby(lobbyId);
                }
                else
                {
                    // _pendingLobbyIndex is still updated below, so the same index is ignored next
                    // time unless forced.
                    Binding.DispatchByTag(TableListModule.TableListTag, new List<object>());
                }
                _pendingLobbyIndex = index;
            }
        }

        /// <summary>
        /// Sets RequestedLobbyId as a side effect and does not check the range of index.
        /// </summary>
        public bool CheckIsEligible(int index)
        {
            string lobbyId = GlobalModel.lobbyList[index].ToString("id");
            GlobalModel.RequestedLobbyId = lobbyId;
            return GlobalModel.hasEnoughMoneyForLobby(lobbyId);
        }
    }
}
