/*
 * Runs a countdown for one bonus and publishes its state through bindings. Init optionally builds
 * a list binding and subscribes to the "bonusinfo:" channel for BonusId; each change on that
 * channel calls Refresh, which resets the countdown state, reloads the BonusModel and fires the
 * init, claim or claim-error callbacks. Every frame, UpdateBehaviours updates the lobby flag,
 * watches the refresh countdown, works out the remaining time by bonus type, and fires start or
 * pause, tick and ready. ClaimCustom sends a player event and sets _claiming, which halts the
 * per-frame logic until the next Refresh clears it.
 */
using Velleza;
using System;
using System.Collections.Generic;
using Calrario.Model;
using Calrario.Net;

namespace Calrario.Module
{
    public class BonusModule : Group2D, IBindingContext
    {
        /// <summary>
        /// Keys both the model lookup and the "bonusinfo:" channel; when it is null, Refresh clears
        /// the bonus and the frame logic stays idle.
        /// </summary>
        public string BonusId;
        public Binding RefreshListener;
        public Binding BonusInfo = new Binding();
        public Binding RemainingRefresh = new Binding();
        public Binding Remaining = new Binding();
        public Binding IsLobby = new Binding();
        public Binding AdBonus = new Binding();
        public Binding AdBonusMultiplier = new Binding();
        public Binding ClaimedMoney = new Binding();
        public Binding ClaimInfo = new Binding();
        private BonusModel _bonus;
        private BonusItemModel _bonusItem;
        /// <summary>
        /// Absolute end point for a PlayTime countdown, in the same units as RealTime / 1000; 0
        /// means no countdown is running.
        /// </summary>
        private long _playEndTime;
        private bool _claiming;
        private bool _ready;
        /// <summary>
        /// -1 forces the next frame to publish Remaining and fire OnTick, even when the value has
        /// not changed.
        /// </summary>
        private int _lastRemaining = -1;
        /// <summary>
        /// Starts at -1 so the first frame with a bonus always fires either OnStart or OnPause.
        /// </summary>
        private int _state = -1;
        private bool _initCalled;
        private bool _isLobby;
        private bool _refreshing;
        /// <summary>
        /// Starts at -1 so the first refresh countdown value is always published.
        /// </summary>
        private int _lastRefreshTime = -1;
        public Action<Sprite2D> OnTick;
        public Action<Sprite2D> OnReady;
        public Action<Sprite2D> OnClaim;
        public Action<Sprite2D> OnInit;
        public Action<Sprite2D> OnClaimError;
        public Action<Sprite2D> OnPause;
        public Action<Sprite2D> OnStart;
        public Action<Sprite2D> OnRefreshing;
        public Action<Sprite2D> OnRefreshed;
        public Func<bool> CheckPlaying;
        public string Xml;
        public Sprite2D Container;
        public ListBinding ListBinding;
        public bool AutoAnimation;

        public override void Init()
        {
            if (Xml != null && Container != null)
            {
                ListBinding = new ListBinding() {
                    XmlPath = Xml,
                    Container = Container
                };
            }

            // Any new value on this channel triggers Refresh; a value that is not a BonusClaimInfo
            // arrives there as null.
            RefreshListener = new Binding(null, "bonusinfo:" + BonusId);
            RefreshListener.OnChange += (sender, value, old) =>
            {
                Refresh(value as BonusClaimInfo);
                return true;
            };

            // If the model is already loaded, sync once now instead of waiting for the first
            // change on the channel.
            if (BonusModel.Initialized)
            {
                Refresh(BonusModel.GetBonusClaimInfo(BonusId));
            }
        }

        void Refresh(BonusClaimInfo claim)
        {
            _lastRemaining = -1;
            _playEndTime = 0L;
            // Captured before the reset, so a Refresh that arrives without claim info after a
            // claim reports OnClaimError.
            var prevClaiming = _claiming;
            if (_refreshing)
            {
                // Fires before the flags are cleared, closing the refresh that UpdateBehaviours
                // started.
                OnRefreshed?.Invoke(this);
            }
            _claiming = _ready = _refreshing = false;
            _bonusItem = null;
            _bonus = BonusId != null ? BonusModel.Get(BonusId) : null;
            if (_bonus == null)
            {
                return;
            }
            _bonusItem = _bonus.Current;
            BonusInfo.Value = _bonus;

            var adBonusMultiplier = _bonus.AdBonusMultiplier;
            if (adBonusMultiplier > 0)
            {
                var money = _bonusItem.Money;
                AdBonusMultiplier.Value = adBonusMultiplier;
                // Example: with Money 1000 and multiplier 50, AdBonus is 1000 + 1000 * 50 / 100 =
                // 1500.
                AdBonus.Value = money + (money * adBonusMultiplier / 100);
            }

            // OnInit fires once per instance, on the first Refresh that finds a bonus.
            if (!_initCalled)
            {
                _initCalled = true;
                OnInit?.Invoke(this);
                if (AutoAnimation) QueueAnimation = "Bonus:Init";
            }

            if (claim != null)
            {
                ClaimedMoney.Value = claim.Money;
                ClaimInfo.Value = claim;
                OnClaim?.Invoke(this);
                if (AutoAnimation) QueueAnimation = "Bonus:Claim";
            }
            else if (prevClaiming)
            {
                OnClaimError?.Invoke(this);
                if (AutoAnimation) QueueAnimation = "Bonus:ClaimError";
            }

            if (ListBinding != null)
            {
                // The empty list is assigned first, so setting Items is always a change from the
                // previous value, even when it is the same list instance.
                ListBinding.Value = new List<BonusItemModel>();
                ListBinding.Value = _bonus.Items;
            }
        }

        public override void UpdateBehaviours(float time, bool isParentVisible)
        {
            base.UpdateBehaviours(time, isParentVisible);

            var isLobby = !GlobalModel.tableModel.isPlaying();
            // Publishes on the first frame, while the value is still null, and after that only
            // when the lobby state changes.
            if (IsLobby.Value == null || isLobby != _isLobby) IsLobby.Value = _isLobby = isLobby;

            // Frozen while a refresh or claim is pending; only Refresh clears those two flags.
            if (_refreshing || _claiming || _bonus == null || !BonusModel.Initialized) return;

            var remainingRefresh = _bonus.RemainingRefresh;
            if (_bonus.NextRefreshTime > 0 && _lastRefreshTime != remainingRefresh) {
                _lastRefreshTime = remainingRefresh;
                RemainingRefresh.Value = _lastRefreshTime;
                // When the refresh countdown reaches zero, the model is asked to update itself,
                // and the frame logic stops until Refresh runs.
                if (remainingRefresh == 0 && !_refreshing)
                {
                    OnRefreshing?.Invoke(this);
                    _bonus.UpdateSelf();
                    _refreshing = true;
                    return;
                }
            }

            // Once ready, the countdown stays latched until the next Refresh.
            if (_ready)
            {
                return;
            }

            var tableModel = GlobalModel.tableModel;
            int remainingTime = 0;
            var isPlaying = tableModel.mySeat != -1 && tableModel.Playing;
            // PlayTime counts down only while the player is seated and playing. Duration is
            // overwritten with the time left, so a pause keeps the leftover. Example: Duration 300
            // at now 1000 gives an end of 1300; at 1100 Duration becomes 200; leaving resets the
            // end, so resuming at 2000 ends at 2200.
            if (_bonus.Type == BonusType.PlayTime && !_bonus.IsWaiting)
            {
                if (isPlaying)
                {
                    var now = Velleza.Platform.RealTime / 1000;
                    if (_playEndTime == 0)
                    {
                        _playEndTime = now + _bonus.Duration;
                    }
                    _bonus.Duration = (int)Math.Max(_playEndTime - now, 0);
                }
                else
                {
                    _playEndTime = 0;
                }
                remainingTime = _bonus.Duration;
            }
            else if (_bonus.Type == BonusType.PlayCount && !_bonus.IsWaiting)
            {
                _playEndTime = 0;
                remainingTime = _bonus.Duration;
            }
            else
            {
                _playEndTime = 0;
                remainingTime = _bonus.Remaining;
            }

            // State 1 means waiting and fires OnPause, 0 fires OnStart; resetting _lastRemaining
            // makes the tick republish after each switch.
            var state = _bonus.IsWaiting ? 1 : 0;
            if (state != _state)
            {
                if (state == 0)
                {
                    OnStart?.Invoke(this);
                    if (AutoAnimation) QueueAnimation = "Bonus:Start";
                }
                else
                {
                    OnPause?.Invoke(this);
                    if (AutoAnimation) QueueAnimation = "Bonus:Pause";
                }

                _state = state;
                _lastRemaining = -1;
            }

            // A waiting bonus that reaches zero leaves the waiting state and republishes
            // BonusInfo; the next frame recomputes the time through the non-waiting branches.
            if (remainingTime == 0 && _bonus.IsWaiting)
            {
                _bonus.ClearWaitingState();
                _lastRemaining = -1;
                _playEndTime = 0;
                BonusInfo.Value = _bonus;
                return;
            }

            if (_lastRemaining != remainingTime)
            {
                _lastRemaining = remainingTime;
                Remaining.Value = remainingTime;
                OnTick?.Invoke(this);
                // Hitting zero latches _ready and shows the current item's money in ClaimedMoney
                // ahead of the claim.
                if (remainingTime == 0)
                {
                    _ready = true;
                    ClaimedMoney.Value = _bonus.Current.Money;
                    OnReady?.Invoke(this);
                    if (AutoAnimation) QueueAnimation = "Bonus:Ready";
                }
            }
        }

        public void Claim(string zoneId = "")
        {
            ClaimCustom("BonusClaim", zoneId);
        }

        public void ClaimCustom(string eventName, string zoneId = "")
        {
            // Ignored while a claim is outstanding. The next Refresh reports the outcome: with
            // claim info it fires OnClaim, without it OnClaimError.
            if (!_claiming)
            {
                ClaimedMoney.Value = null;
                _claiming = true;
                GameNetwork.sendPlayerEvent(eventName ?? "", BonusId, zoneId, null);
            }
        }
    }
}
