/*
 * Keeps the claimable bonus amounts and their claim timer in static state and exposes them to
 * views through bindings. ClaimableBonusModel.Setup fills the list from server data, records the
 * bonus and when it becomes available, then dispatches the refresh tag. The module listens on that
 * tag and pushes the list and the model type into its bindings. Because the model is static, every
 * module instance reads the same data, and Init refreshes at once to show whatever Setup already
 * stored. Claim only sends the claim event to the server.
 */
using Velleza;
using Calrario.Model;
using Calrario.Net;
using System.Collections.Generic;

namespace Calrario.Module
{
    public class ClaimableBonusModule : ListModule, IBindingContext
    {
        public const string RefreshTag = "ClaimableBonus:Update";
        public const string ClaimTag = "ClaimableBonus:Claim";
        public Binding RefreshListenerBinding = new Binding(null, RefreshTag);
        public Binding ClaimBonusBinding = new Binding(null, ClaimTag);
        public Binding ClaimableBonus = new Binding();
        public System.Action<Velleza.Sprite2D> OnRefresh;
        public int Count;

        public override void Init()
        {
            // Runs before Refresh, whose ListBinding null check would otherwise skip the list
            // assignment.
            SetupListBinding(Tag);
            Refresh();
            // A tagged dispatch from ClaimableBonusModel.Setup triggers a list refresh here.
            RefreshListenerBinding.OnChange += (sender, value, old) =>
            {
                Refresh();
                return true;
            };
            // Claim-tag changes are accepted but trigger no action here.
            ClaimBonusBinding.OnChange += (sender, value, old) =>
            {
                return true;
            };
        }

        void Refresh()
        {
            // An empty bonus list leaves the previous bindings untouched.
            if (ClaimableBonusModel.BonusList.Count > 0)
            {
                if (ListBinding != null)
                {
                    ListBinding.Value = ClaimableBonusModel.BonusList;
                }
                // Binds the static model type so views read its static members.
                ClaimableBonus.Value = typeof(ClaimableBonusModel);
                OnRefresh?.Invoke(this);
            }
        }

        /// <summary>
        /// Sends the event with no payload, and nothing in this method changes the model.
        /// </summary>
        public void Claim()
        {
            GameNetwork.sendPlayerEvent("ClaimDailyBonus", null, null, null);
        }
    }

    public static class ClaimableBonusModel
    {
        public static List<long> BonusList = new List<long>();
        public static int BonusIndex = 0;
        public static List<long> List = new List<long>();
        public static long Bonus { get; internal set; }
        public static long AvailableAt { get; internal set; }

        public static void Setup(List<object> list, long money, int remaining)
        {
            // Clears the old entries first, so each Setup call keeps only the latest server list.
            BonusList.Clear();
            foreach (var m in list) {
                BonusList.Add(m.ToLong());
            }
            Bonus = money;
            // Remaining is in seconds; e.g. 30 makes it available 30000 ms from now.
            AvailableAt = (remaining * 1000) + Velleza.Platform.RealTime;

            Binding.DispatchByTag(ClaimableBonusModule.RefreshTag);
        }

        public static bool IsAvailable
        {
            get
            {
                return Remaining <= 0;
            }
        }

        /// <summary>
        /// Whole seconds left, truncated by integer division; for example, 2500 ms left reads as 2.
        /// </summary>
        public static long Remaining
        {
            get
            {
                // Clamped at zero, so IsAvailable stays true once the time has passed.
                return Velleza.Mathf.Max(0L, (AvailableAt - Velleza.Platform.RealTime) / 1000);
            }
        }
    }
}
