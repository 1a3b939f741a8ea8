/*
 * Shows the total number of online players by adding up the "total" field of each lobby. The total
 * is worked out again on Init and whenever a binding tagged LobbyListTag changes.
 */
using Calrario.Model;
using Velleza;

namespace Calrario.Module
{
    public class OnlineCountModule : UISprite, IBindingContext
    {
        /// <summary>
        /// Joined to the lobby list through its tag; the value itself is not read.
        /// </summary>
        public Binding LobbyListListener = new Binding(null, LobbyListModule.LobbyListTag);
        public Binding OnlineCount = new Binding(null);

        public OnlineCountModule()
        {
            LobbyListListener.OnChange += (sender, value, old) =>
            {
                OnlineCount.Value = CountPlayers();
                return true;
            };
        }

        public override void Init()
        {
            base.Init();
            OnlineCount.Value = CountPlayers();
        }

        private int CountPlayers()
        {
            int count = 0;
            // An empty lobby list gives 0.
            GlobalModel.lobbyList.ForEach(x => count += x.ToInt("total"));
            return count;
        }
    }
}
