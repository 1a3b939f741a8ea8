/*
 * Shows table chat and sends chat messages. Messages arriving on the "TableChat" binding are
 * dropped if chat is turned off or the sender is blocked; the rest get a stable per-player index,
 * are appended to _chatMessages and rebound to the list. SendQuickMessage and SendMessage both
 * check the chat ban and a flood interval before sending type 2 on the master message;
 * SendCustomMessage skips both checks.
 */
using System;
using System.Collections.Generic;
using Velleza;
using Calrario.Net;
using Calrario.Model;

namespace Calrario.Module
{
    public class TableChatModule : UISprite, IBindingContext
    {
        public Binding Chat = new Binding(new Dynamic(), TableChatTag);
        internal List<Dynamic> _chatMessages = new List<Dynamic>();
        /// <summary>
        /// Maps a player id to the order in which that player was first seen (0, 1, 2…), so a
        /// player keeps the same index for the life of the module.
        /// </summary>
        private Dictionary<long, int> _playerIndexes = new Dictionary<long, int>();

        public string Xml { get; set; }
        public long FloodTime { get; set; }
        public System.Action<Sprite2D> OnUpdate;
        public const string TableChatTag = "TableChat";
        public ListBinding ListBinding;
        public Sprite2D Container;
        private int _playerIndex = 0;
        private long _sentTime = 0;

        public override void Init()
        {
            base.Init();

            OnUpdate?.Invoke(this);

            // Without a container and XML, no list binding or Chat handler is set up, so incoming
            // messages are not collected.
            if (Container == null && Xml == null)
            {
                return;
            }

            // Defaults to 2500 when unset; it is compared against differences of GetActualTimer.
            FloodTime = FloodTime == 0 ? 2500 : FloodTime;
            ListBinding = new ListBinding()
            {
                Container = Container,
                XmlPath = Xml
            };
            ListBinding.Value = _chatMessages;
            Chat.OnChange = (sender, value, old) =>
            {
                var playerId = value.ToDynamic("sender").ToLong("id");

                // Dropped messages still return true from the handler.
                if (!UserPreferences.TableChat || BlockManager.IsBlocked(playerId))
                {
                    return true;
                }

                if (!_playerIndexes.TryGetValue(playerId, out int index))
                {
                    _playerIndexes[playerId] = index = _playerIndex;
                    _playerIndex++;
                }

                var text = value.ToString("text");

                text = ReplaceChatMessages(text);

                _chatMessages.Add(new Dynamic {
                        { "PlayerId", playerId },
                        { "Nick", value.ToDynamic("sender").ToString("name")},
                        { "Message", text },
                        { "PlayerIndex", _playerIndexes[playerId] }
                });

                ListBinding.Value = _chatMessages;
                OnUpdate?.Invoke(this);

                return true;
            };
        }

        public bool CheckBan()
        {
            // The ban applies only outside lobbies that allow free chat.
            return GlobalModel.chatBan && !GlobalModel.isLobbyFreeChat(GlobalModel.lobbyId);
        }

        public void SendQuickMessage(int i)
        {
            if (CheckBan()) {
                return;
            }

            // Example: after a send at 10000 with FloodTime 2500, the next send is allowed from
            // 12500 on.
            if (Velleza.Platform.GetActualTimer() - _sentTime < FloodTime)
            {
                return;
            }

            _sentTime = Velleza.Platform.GetActualTimer();

            var text = Velleza.Locale.get("tableChatQuickMessage" + i);

            GameNetwork.sendByInstance((int)message.MasterMessage, new Dynamic { { "t", 2 }, { "chat", text } });
        }

        /// <summary>
        /// Local entries have no PlayerId and carry IsGameLog so the view can tell them apart.
        /// </summary>
        public virtual void AddLocalMessage(string str)
        {
            _chatMessages.Add(new Dynamic {
                    { "Nick", ">>>>>>"},
                    { "Message", str },
                    { "IsGameLog", true }
            });
            ListBinding.Value = _chatMessages;
        }

        public void SendMessage()
        {
            if (CheckBan()) {
                return;
            }

            if (Velleza.Platform.GetActualTimer() - _sentTime < FloodTime)
            {
                return;
            }

            // Set before the keyboard opens, so even cancelled or blank input starts the flood
            // interval.
            _sentTime = Velleza.Platform.GetActualTimer();

            var text = "";
            // The callback reads Keyboard.Text, sends it trimmed only if it is not blank, and
            // resets MaxLength to 0 afterwards.
            GetInput(text, () => {
                text = Keyboard.Text;
                if (!string.IsNullOrWhiteSpace(text))
                {
                    GameNetwork.sendByInstance((int)message.MasterMessage, new Dynamic { { "t", 2 }, { "chat", text.Trim() } });
                }

                Keyboard.MaxLength = 0;
            });
        }

        public void SendCustomMessage(string value = "")
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                GameNetwork.sendByInstance((int)message.MasterMessage, new Dynamic { { "t", 2 }, { "chat", value.Trim() } });
            }
        }

        static void GetInput(string value, Action action)
        {
            Keyboard.Type = KeyboardType.Normal;
            Keyboard.Text = value;
            Keyboard.MaxLength = 80;
            Keyboard.Show(action, null, true);
        }

        /// <summary>
        /// Hook for subclasses to rewrite incoming text; by default it returns the text unchanged.
        /// </summary>
        public virtual string ReplaceChatMessages(string msg)
        {
            return msg;
        }
    }
}
