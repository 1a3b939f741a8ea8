/*
 * Binds the table list of the requested lobby to a carousel and asks the server for it again every
 * RefreshFrequency. On each change, the table that was at CurrentIndex is kept in place if the
 * lobby has not changed. The list is padded with placeholder tables of id -1 up to DefaultSize
 * unless DontAddEmptyTable is set. The entry level, fee, minimum product and eligibility bindings
 * are also refreshed for the requested lobby.
 */
using Calrario.Model;
using System;
using System.Collections.Generic;
using Calrario.Net;
using Velleza;

namespace Calrario.Module
{
    public class TableListModule : ListModule
    {
        public Binding Entry = new Binding(null);
        public Binding IsEligible = new Binding(true);
        public Binding IsEmpty = new Binding(false);
        public Binding EntryMinLevel = new Binding(0);
        public Binding EntryMinProduct = new Binding(0);
        public Binding EntryStatus = new Binding(null);

        public bool DontAddEmptyTable = false;
        public int DefaultSize { get; set; }
        public float RefreshFrequency = 15000;

        public Binding RequestedTablesLobbyId = new Binding(GlobalModel.RequestedLobbyId);
        public Binding CarouselItemCount = new Binding(0);

        public const string TableListTag = "TableList";
        public int CurrentIndex = 0;
        /// <summary>
        /// -1 never equals a lobby index, so the first change never reorders the list.
        /// </summary>
        private int _lastLobby = -1;
        private int PendingTableIndex = -1;

        public Action<Sprite2D> TableListRefreshed;

        public override void Init()
        {

            SetupListBinding(TableListTag);

            if (ListBinding != null)
            {
                ListBinding.OnChange = (sender, value, old) =>
                {
                    List<object> current = (List<object>)value;
                    List<object> last = (List<object>)old;

                    int cur = CurrentIndex;

                    // Example with CurrentIndex 1, old ids [7,9,4] and new ids [9,4,7]: last[1] is
                    // 9, which is found at i=0, so new entries 0 and 1 are swapped to give
                    // [4,9,7]. The swap changes the incoming list in place.
                    if (old != null && current.Count > cur && last.Count > cur && _lastLobby == GlobalModel.LobbyIndex)
                    {
                        for (int i = 0; i < current.Count; i++)
                        {
                            if (((Dynamic)last[cur]).ToInt("id") == ((Dynamic)current[i]).ToInt("id"))
                            {
                                if (cur != i)
                                {
                                    var temp = current[cur];
                                    current[cur] = current[i];
                                    current[i] = temp;
                                    break;
                                }
                            }
                        }
                    }

                    _lastLobby = GlobalModel.LobbyIndex;

                    int count = current.Count;

                    // Example with DefaultSize 4: 0 tables give 4, 2 give 2 and 6 give 4.
                    // MathF.Min returns a float.
                    CarouselItemCount.Value = MathF.Min((count == 0 ? DefaultSize : count), DefaultSize);
                    if (!DontAddEmptyTable)
                    {
                        if (count < DefaultSize)
                        {
                            // Example with 2 tables and DefaultSize 4: two entries with id -1 are
                            // appended to the same list.
                            int missing = DefaultSize - count;
                            for (int i = 0; i < missing; ++i)
                            {
                                current.Add(new Dynamic { ["id"] = -1 });
                            }

                            value = current;
                        }
                        // Placeholders go at the end, so the first entry is a placeholder only
                        // when no real tables arrived.
                        IsEmpty.Value = ((Dynamic)current[0]).ToInt("id") == -1;
                    }
                    else
                    {
                        IsEmpty.Value = count == 0;
                    }
                    RefreshEntry();

                    // Eligibility and entry status are only worked out once the lobby list has
                    // loaded.
                    if (GlobalModel.lobbyList.Count > 0)
                    {
                        IsEligible.Value = GlobalModel.hasEnoughMoneyForLobby(GlobalModel.RequestedLobbyId);
                        EntryStatus.Value = GlobalModel.GetRequestedLobbyEntryStatus();
                    }
                    RequestedTablesLobbyId.Value = GlobalModel.RequestedLobbyId;
                    TableListRefreshed?.Invoke(this);
                    return true;
                };

                ListBinding.Value = GlobalModel.tableList;

                CurrentIndex = 0;
            }

            AddBehaviour(new PeriodicBehaviour(() => GameNetwork.sendGetTableList(), RefreshFrequency));
        }

        /// <summary>
        /// Reads the "params" of the requested lobby and returns early if that lobby is unknown. It
        /// sets the minimum level and entry fee, then takes the first product whose group id equals
        /// minproductgroupid. If no product matches, or there are no products, EntryMinProduct
        /// keeps its previous value.
        /// </summary>
        public void RefreshEntry()
        {
            object lobbyInfo = GlobalModel.getLobbyInfo(GlobalModel.RequestedLobbyId);

            if (lobbyInfo == null)
                return;

            Dynamic lobbyParams = lobbyInfo.ToDynamic("params");

            EntryMinLevel.Value = lobbyParams.ToLong("minlevel");
            Entry.Value = lobbyParams.ToLong("entry");
            if (ProductModel.ProductList == null || ProductModel.ProductList.Count == 0)
                return;
            int minProductGroupId = lobbyParams.ToInt("minproductgroupid");

            for (int i = 0; i < ProductModel.ProductList.Count; ++i)
            {
                if (ProductModel.ProductList[i].ProductGroupId == minProductGroupId)
                {
                    EntryMinProduct.Value = ProductModel.ProductList[i];
                    return;
                }
            }
        }

        public void JoinTable(int index)
        {
            // Ignores a repeat of the pending index and any index outside GlobalModel.lobbyList.
            if (index != PendingTableIndex && index >= 0 && index < GlobalModel.lobbyList.Count)
            {
                GameNetwork.sendJoinLobby(GlobalModel.lobbyList[index].ToString("id"));
                PendingTableIndex = index;
            }
        }

        public void SitDownTable(int index, string seat)
        {
            // Only the last character of seat is converted and sent; for example, "seat3" uses
            // '3'. An empty string throws.
            GameNetwork.sendSitdown(GlobalModel.lobbyId, index, seat[seat.Length - 1].ToInt(), null);
        }
    }
}
