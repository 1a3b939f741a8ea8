/*
 * Lets the player choose and send gifts at the table. Init clears the shared selection, builds the
 * list binding, loads gifts and reads the target player id from the first script argument. The
 * gift list and its fetch time are static, so every instance reuses one fetched list until
 * _fetchFrequency has passed. Each send method checks the cost against GlobalModel.myMoney before
 * sending type 2 on the master message.
 */
using Velleza;
using Calrario.Net;
using System;
using System.Collections.Generic;
using Calrario.Model;

namespace Calrario.Module
{
    public class TableGiftModule : ListModule
    {
        public Binding TabId = new Binding(1);
        public int PlayerId;
        private readonly long _fetchFrequency = 3600000;
        public static Binding SelectedGift = new Binding();
        public static Binding UserPreferences = new Binding(typeof(UserPreferences));
        private static long _lastFetchedTime = 0;
        public System.Action<Sprite2D> OnLoaded;
        public System.Action<Sprite2D> OnError;
        public System.Action<Sprite2D> OnNotEnoughMoney;
        private static List<GiftModel> _giftList;

        /// <summary>
        /// True on the first use, or once more than _fetchFrequency has passed since the last
        /// fetch.
        /// </summary>
        private bool _shouldFetchGifts
        {
            get
            {
                return
                    _lastFetchedTime == 0 ||
                    Velleza.Platform.RealTime - _lastFetchedTime > _fetchFrequency
                ;
            }
        }

        public override void Init()
        {
            SelectedGift.Value = null;
            SetupListBinding(null);
            GetGifts();
            // Read after GetGifts starts; only SendGift uses it.
            PlayerId = Script.Arg(0).ToInt();
        }

        public async void GetGifts()
        {
            if (_shouldFetchGifts)
            {
                _giftList = await Calrario.Net.Api.Gift();
                _lastFetchedTime = Velleza.Platform.GetTimer();
            }

            // A fetch that returns null or an empty list fires OnError instead of OnLoaded.
            if (_giftList != null && _giftList.Count > 0)
            {
                ListBinding.Value = _giftList;
                OnLoaded?.Invoke(this);
                return;
            }

            OnError?.Invoke(this);
        }

        public void SetTab(int tab)
        {
            TabId.Value = tab;
        }

        /// <summary>
        /// Returns -1 after OnNotEnoughMoney, or 0 once the gift is sent to PlayerId.
        /// </summary>
        public int SendGift(int giftId, int giftPrice, bool animated = false)
        {
            if (giftPrice > GlobalModel.myMoney)
            {
                OnNotEnoughMoney?.Invoke(this);
                return -1;
            }

            GameNetwork.sendByInstance((int)message.MasterMessage, new Dynamic { { "t", 2 }, { "receiver", PlayerId }, { "gift", giftId }, { "animated", animated } });
            return 0;
        }

        public int SendGiftToAll(int giftId, int giftPrice)
        {
            var filledSeats = 0;
            for (var i = 0; i < GlobalModel.tableModel.seats.Count; i++)
            {
                if (!GlobalModel.tableModel.isSeatEmpty(i))
                {
                    filledSeats++;
                }
            }

            // The whole table's cost must be covered. Example: price 50 with 4 filled seats needs
            // 200; the message itself names no receiver.
            if ((giftPrice * filledSeats) > GlobalModel.myMoney)
            {
                OnNotEnoughMoney?.Invoke(this);
                return -1;
            }

            GameNetwork.sendByInstance((int)message.MasterMessage, new Dynamic { { "t", 2 }, { "gifttable", giftId }});
            return 0;
        }
    }
}
