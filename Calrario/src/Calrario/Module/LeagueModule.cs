/*
 * Keeps the player's league state in step with the shared LeagueModel and exposes it to the UI
 * through bindings and callbacks, plus a second module that fills list bindings with league,
 * division, page-dot and mock group data. LeagueModule's Init hooks change handlers on its
 * bindings; player id and end-game changes call FetchGroup, which awaits LeagueModel.UpdateLeague
 * and then picks one callback from the league state and the pending flags those handlers set. Each
 * frame, UpdateBehaviours counts down the remaining league time, calls FinishLeague when it hits
 * zero, and while the static _selfUpdating flag is set refetches every 20 seconds until the server
 * leaves the restarting state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calrario.Model;
using Velleza;

namespace Calrario.Module
{
    public class LeagueModule : Group2D, IBindingContext
    {
        public const string MyScoreTag = "LeagueModule:MyScore";
        public const string MyIdTag = "LeagueModule:MyId";
        public const string MyRankTag = "LeagueModule:MyRank";
        public const string MyLeagueCombinedTag = "LeagueModule:MyLeagueCombined";
        public const string MyRemainingPlayCountTag = "LeagueModule:MyRemainingPlayCount";
        public const string MyRankChangeTag = "LeagueModule:MyRankChange";
        public const string MyGroupListCountTag = "LeagueModule:MyGroupListCount";
        public const string EndGameTag = "LeagueModule:EndGame";
        /// <summary>
        /// Grace period of 70 seconds in milliseconds, added to the server's Rem before the
        /// countdown in UpdateBehaviours is computed.
        /// </summary>
        public const int LEAGUETIMEOFFSET = 70 * 1000;

        public string GroupXml { get; set; }
        public string RankXml { get; set; }

        /// <summary>
        /// Tagged bindings start from the current MyLeagueModel or GlobalModel values; the change
        /// handlers attached in Init compare each new value against the old one to raise the
        /// pending-change flags.
        /// </summary>
        public Binding MyRank = new Binding(MyLeagueModel.Rank, MyRankTag);
        public Binding MyLeague = new Binding(MyLeagueModel.LeagueId);
        public Binding MyLeagueCombined = new Binding(MyLeagueModel.CombinedLeagueId, MyLeagueCombinedTag);
        public Binding MyRemainingPlayCount = new Binding(null, MyRemainingPlayCountTag);
        public Binding MyGroupListCount = new Binding(null, MyGroupListCountTag);
        public Binding MyId = new Binding(GlobalModel.myId, MyIdTag);
        public Binding MyScore = new Binding(MyLeagueModel.Score, MyScoreTag);
        public Binding MyRankChange = new Binding(MyLeagueModel.RankChange, MyRankChangeTag);

        public Binding PrevRank = new Binding(0);
        public Binding PrevLeagueInfo = new Binding(null);

        public Binding EndGame = new Binding(null, EndGameTag);

        public Binding SafeScreenR = new Binding(Device.screenSafeRight);
        public Binding Remaining = new Binding(null);
        /// <summary>
        /// Starts at -1 so the first computed remaining time, never below 0 because of the clamp,
        /// always differs and gets published.
        /// </summary>
        private float _lastRemaining = -1;

        public Binding OldRank = new Binding(0);
        public Binding OldScore = new Binding(0);
        public Binding OldGroup = new Binding(0);

        /// <summary>
        /// These statics are shared by every LeagueModule instance; GroupListContainer must be
        /// assigned before Init, because MyGroupList captures it at construction.
        /// </summary>
        public static Binding MyGroup = new Binding(null);
        public static ListBinding MyGroupList;
        public static ListBinding MyRankGroupList;
        public static Sprite2D GroupListContainer;
        /// <summary>
        /// Static and copied from the instance's SelfUpdate in FinishLeague; while true, FetchGroup
        /// only calls the server for timer-driven calls and UpdateBehaviours polls.
        /// </summary>
        static bool _selfUpdating = false;
        public bool SelfUpdate = false;

        private float _remaining = 0;
        private bool _leagueFinished = false;

        public Action<Sprite2D> OnError;
        public Action<Sprite2D> OnLoaded;
        public Action<Sprite2D> OnWelcomeLeague;
        public Action<Sprite2D> OnRankChanged;
        public Action<Sprite2D> OnScoreChanged;
        public Action<Sprite2D> OnLeagueChanged;
        public Action<Sprite2D> OnNotEligible;
        public Action<Sprite2D> OnLeagueFinish;
        public Action<Sprite2D> OnLobbyLoaded;
        public Action<Sprite2D> OnFirstFetch;
        public Action<Sprite2D> OnInstantPromote;
        public Action<Sprite2D> OnStatusFalse;

        /// <summary>
        /// Pending flags set by the binding handlers and by EndGame; FetchGroup clears each one
        /// after firing its callback.
        /// </summary>
        public bool NewInLeague = false;
        public bool InstantPromote = false;
        public bool RankChange = false;
        public bool ScoreChange = false;

        public override void Init()
        {
            MyGroupList = new ListBinding()
            {
                Container = GroupListContainer,
                XmlPath = GroupXml
            };

            MyLeagueCombined.OnChange += (sender, val, old) =>
            {
                // Copies previous-league data only when a previous rank exists, so PrevRank and
                // PrevLeagueInfo keep their last values otherwise.
                if (MyLeagueModel.PrevRank > 0)
                {
                    PrevRank.Value = MyLeagueModel.PrevRank;
                    PrevLeagueInfo.Value = MyLeagueModel.PrevLeagueInfo;
                }

                // Updates the group only when the combined league id really changes to a non-zero
                // value; a change to 0 leaves MyGroup and MyLeague as they were.
                if (val != null && val.ToInt() != old.ToInt())
                {
                    if (val.ToInt() != 0)
                    {
                        MyGroup.Value = LeagueModel.League.MyLeagueInfo;
                        MyLeague.Value = LeagueModel.League.MyLeagueInfo.LeagueId;
                    }
                }

                return true;
            };

            // Only raises RankChange; FetchGroup reports it through OnRankChanged on a later
            // non-initial fetch.
            MyRank.OnChange += (sender, val, old) =>
            {
                if (val != null)
                {
                    if (old.ToInt() != val.ToInt())
                    {
                        RankChange = true;
                    }
                }

                return true;
            };

            MyScore.OnChange += (sender, val, old) =>
            {
                if (val.ToInt() != old.ToInt())
                {
                    ScoreChange = true;
                }

                return true;
            };

            // A different player id forces a refetch so the league data matches the new player.
            MyId.OnChange += (sender, val, old) =>
            {
                if (val.ToLong() != old.ToLong())
                    FetchGroup(false, true);

                return true;
            };

            // Returning false for a null payload skips the flag reads and the refetch.
            EndGame.OnChange += (sender, val, old) =>
            {
                if (val == null)
                    return false;

                NewInLeague = val.ToBool("newInLeague");
                InstantPromote = val.ToBool("instantPromote");

                // The same ListVersion reset that FinishLeague performs is applied before the
                // forced fetch when the player is new or instantly promoted.
                if (NewInLeague || InstantPromote)
                {
                    LeagueModel.League.ListVersion = -1;
                }

                FetchGroup(false, true);

                return true;
            };

            // Deferred by one so the first fetch runs after Init; onInit true keeps a rank change
            // from being reported and triggers OnFirstFetch.
            Timer.delay(() => FetchGroup(true, false), 1);
        }

        /// <summary>
        /// 0 means no refresh has been recorded yet, which makes the self-update poll fire at once.
        /// </summary>
        static long _lastRefreshTime = 0;
        const long _refreshFrequency = 20 * 1000;

        /// <summary>
        /// Idempotent until FetchGroup clears _leagueFinished, so the countdown reaching zero on
        /// many frames finishes the league once.
        /// </summary>
        void FinishLeague()
        {
            if (_leagueFinished)
                return;

            // Stamping the refresh time delays the first self-update poll by a full 20 seconds.
            _lastRefreshTime = Platform.RealTime;
            _leagueFinished = true;
            _selfUpdating = SelfUpdate;
            LeagueModel.League.ListVersion = -1;
            LeagueModel.League.State = LeagueModel.League.LEAGUE_STATE_RESTARTING;
            OnLeagueFinish?.Invoke(this);
        }

        public async void FetchGroup(bool onInit, bool forced, bool autoUpdate = false)
        {
            // Equivalent to !_selfUpdating || autoUpdate: during self-update, calls from handlers
            // reuse the cached LeagueModel.League and only polls from UpdateBehaviours hit the
            // server.
            if ((_selfUpdating && autoUpdate) || !_selfUpdating)
            {
                LeagueModel league = await LeagueModel.UpdateLeague(forced);
                LeagueModel.League = league;
            }
            
            // Once the league is off or no longer restarting, both flags drop, which stops the
            // poll and lets FinishLeague run again for the next league.
            if (!LeagueModel.League.LeagueStatus || LeagueModel.League.State != LeagueModel.League.LEAGUE_STATE_RESTARTING) _leagueFinished = _selfUpdating = false;

            // League status is checked before Success, so a disabled league reports OnStatusFalse
            // rather than OnError.
            if (LeagueModel.League.LeagueStatus == false)
            {
                OnStatusFalse?.Invoke(this);
                return;
            }
            else if (!LeagueModel.League.Success || LeagueInfoModel.LeagueInfo.Count == 0)
            {
                OnError?.Invoke(this);
                return;
            }

            // Subtracts this player's locally counted plays from the server's remaining count; for
            // example 5 remaining and 2 local plays gives 3, and 0 local plays leaves 5.
            MyRemainingPlayCount.Value = LeagueModel.PlayCount[string.Format("{0}", GlobalModel.myId)].ToInt() == 0 ? LeagueModel.League.RemainingPlayCount : LeagueModel.League.RemainingPlayCount - LeagueModel.PlayCount[string.Format("{0}", GlobalModel.myId)].ToInt();

            // Branch order matters: not eligible wins over restarting, and a negative Rem is
            // treated as a finished league even in another state.
            if (LeagueModel.League.State == LeagueModel.League.LEAGUE_STATE_NOTELIGIBLE)
            {
                OnNotEligible?.Invoke(this);
            }
            else if (LeagueModel.League.State == LeagueModel.League.LEAGUE_STATE_RESTARTING || LeagueModel.League.MyLeagueInfo.Rem < 0)
            {
                // Zeroes the countdown and drops every pending flag so no welcome, rank or score
                // callback fires for the ending league.
                Remaining.Value = 0;
                MyGroup.Value = LeagueModel.League.MyLeagueInfo;
                OldGroup.Value = LeagueModel.League.MyLeagueInfo;
                FinishLeague();
                NewInLeague = RankChange = ScoreChange = InstantPromote = false;
            }
            else if (LeagueModel.League.State == LeagueModel.League.LEAGUE_STATE_INGROUP)
            {
                // On an instant promotion the list and OldGroup keep their previous contents.
                if (!InstantPromote)
                {
                    MyGroupList.Value = new System.Collections.Generic.List<GroupInfoModel>(); // Because of ListBinding C# equality issue(change is not called) ,reset the binding before updating.
                    MyGroupList.Value = LeagueModel.League.List;
                    OldGroup.Value = LeagueModel.League.MyLeagueInfo;
                }

                MyGroup.Value = LeagueModel.League.MyLeagueInfo;
                MyGroupListCount.Value = LeagueModel.League.List.Count;

                OnLoaded?.Invoke(this);

                // Only one of these four callbacks fires per fetch, in this priority;
                // OnScoreChanged is checked separately below.
                if (MyLeagueModel.PrevRank > 0)
                {
                    SetInitialValues();
                    OnLeagueChanged?.Invoke(this);
                    RankChange = ScoreChange = InstantPromote = false;
                }
                else if (NewInLeague)
                {
                    // 1 is the value set on the welcome path and 2 on the instant-promotion path,
                    // published through MyRankChange.
                    MyLeagueModel.RankChange = 1;
                    MyRankChange.Value = MyLeagueModel.RankChange.ToInt();

                    SetInitialValues();
                    OnWelcomeLeague?.Invoke(this);

                    NewInLeague = false;
                }
                else if (InstantPromote)
                {
                    MyLeagueModel.RankChange = 2;
                    MyRankChange.Value = MyLeagueModel.RankChange.ToInt();

                    OnInstantPromote?.Invoke(this);

                    RankChange = ScoreChange = InstantPromote = false;
                }
                else if (RankChange && !onInit)
                {
                    OnRankChanged?.Invoke(this);
                    RankChange = false;
                }

                if (ScoreChange)
                {
                    OnScoreChanged?.Invoke(this);
                    ScoreChange = false;
                }
            }

            // Runs whatever branch was taken above, including not eligible and restarting, so the
            // first fetch always fills the list and takes a rank/score snapshot.
            if (onInit)
            {
                MyGroupList.Value = LeagueModel.League.List;
                SetInitialValues();
                OnFirstFetch?.Invoke(this);
            }
        }

        /// <summary>
        /// Per frame: advances the league countdown, then drives the self-update poll.
        /// </summary>
        public override void UpdateBehaviours(float time, bool isParentVisible)
        {
            base.UpdateBehaviours(time, isParentVisible);

            if (LeagueModel.League != null && LeagueModel.League.Success && LeagueModel.League.LeagueStatus && LeagueModel.League.MyLeagueInfo != null && LeagueModel.League.MyLeagueInfo.Rem > 0)
            {
                // Rem counts milliseconds from RemReceivedTime; for example Rem 30000, offset
                // 70000 and 40000 ms elapsed give (100000 - 40000) / 1000 = 60 seconds, clamped at
                // 0.
                _remaining = Mathf.Max((float)((LeagueModel.League.MyLeagueInfo.Rem + LEAGUETIMEOFFSET) - (Platform.RealTime - LeagueModel.League.MyLeagueInfo.RemReceivedTime)) / 1000f, 0);

                // Publishes only on change; the frame that reaches 0 finishes the league.
                if (_lastRemaining != _remaining)
                {
                    _lastRemaining = _remaining;
                    Remaining.Value = _remaining;
                    if (_remaining == 0)
                    {
                        FinishLeague();
                    }
                }
            }
            
            // While self-updating, refetches every 20 seconds with autoUpdate true so the call
            // passes the gate in FetchGroup.
            if (_selfUpdating)
            {
                if ((Platform.GetActualTimer() - _lastRefreshTime > _refreshFrequency) || _lastRefreshTime == 0)
                {
                    _lastRefreshTime = Platform.RealTime;
                    FetchGroup(false, true, true);
                }
            }
        }

        /// <summary>
        /// Clearing both the player model and the cached league stops the PrevRank &gt; 0 paths in
        /// Init's handler and FetchGroup from firing again.
        /// </summary>
        public void ResetPrevLeagueData()
        {
            MyLeagueModel.PrevRank = 0;
            MyLeagueModel.PrevLeagueInfo = null;

            LeagueModel.League.PrevRank = 0;
            LeagueModel.League.PrevLeagueInfo = null;
        }

        /// <summary>
        /// Pushes the cached league list into MyGroupList without fetching.
        /// </summary>
        public void UpdateGroupList()
        {
            MyGroupList.Value = LeagueModel.League.List;
        }

        /// <summary>
        /// Snapshots the current rank and score so views can compare later values against them.
        /// </summary>
        public void SetInitialValues()
        {
            OldRank.Value = MyRank.Value.ToInt();
            OldScore.Value = MyScore.Value.ToInt();
        }
    }

    /// <summary>
    /// Populates league, division, page-dot and sample group lists from LeagueInfoModel and
    /// embedded mock JSON; each list is built only when its container and XML path are both set.
    /// </summary>
    public class LeagueInfoModule : Group2D, IBindingContext
    {
        public const string MyLeagueIdTag = "LeagueModule:MyLeague";

        public int Page
        {
            get; set;
        }

        public Binding MyLeagueId = new Binding(MyLeagueModel.LeagueId, MyLeagueIdTag);

        public Binding DivisionCount = new Binding(0);

        public string LeagueXml;
        public Sprite2D LeagueContainer;

        public string DivisionXml;
        public Sprite2D DivisionContainer;

        public string TestXml;
        public Sprite2D TestContainer, ContainerYuksel;

        public string DotXml;
        public Sprite2D DotContainer;

        /// <summary>
        /// Static, so a binding built by an earlier instance stays in place; the later null checks
        /// test these statics, not this instance's containers.
        /// </summary>
        public static ListBinding LeagueListBinding;
        public static ListBinding DivisionListBinding;
        public static ListBinding TestGroupList, YukselList;
        public static ListBinding DotListBinding;

        private const string LeagueInfoPageTag = "LeagueInfoPage";

        public override void Init()
        {
            if (DotContainer != null && DotXml != null)
            {
                DotListBinding = new ListBinding(LeagueInfoPageTag)
                {
                    Container = DotContainer,
                    XmlPath = DotXml
                };
            }

            if (DotListBinding != null)
            {
                // Three dot entries, 0 to 2.
                DotListBinding.Value = Enumerable.Range(0, 3).ToList();
            }

            if (LeagueContainer != null && LeagueXml != null)
            {
                LeagueListBinding = new ListBinding()
                {
                    XmlPath = LeagueXml,
                    Container = LeagueContainer,
                };
            }

            if (TestContainer != null && TestXml != null)
            {
                TestGroupList = new ListBinding()
                {
                    Container = TestContainer,
                    XmlPath = TestXml
                };

                // Built only together with TestGroupList, using the same TestXml but
                // ContainerYuksel as its container.
                YukselList = new ListBinding()
                {
                    Container = ContainerYuksel,
                    XmlPath = TestXml
                };
            }

            if (TestGroupList != null)
            {
                // Parses MockData, takes its groupList array and shares the one deserialized list
                // between both test bindings; MockPlayerCount becomes its 14 entries.
                MockGroupList = JsonModel.Deserialize<List<GroupInfoModel>>(Json.parse(MockData).ToObject("groupList"));
                TestGroupList.Value = MockGroupList;
                YukselList.Value = MockGroupList;

                MockPlayerCount.Value = MockGroupList.Count;
            }
            
            if (DivisionContainer != null && DivisionXml != null)
            {
                DivisionListBinding = new ListBinding()
                {
                    XmlPath = DivisionXml,
                    Container = DivisionContainer
                };
            }

            UpdateLeagueInfo();
        }

        List<GroupInfoModel> MockGroupList;

        private string MockData = "{\"groupList\": [{\"nick\": \"Beyza\",\"score\": 300000,\"avatar\": 35,\"playerid\": 1},{\"nick\": \"Kaan\",\"score\": 290000,\"avatar\": 27,\"playerid\": 2},{\"nick\": \"Elif\",\"score\": 280000,\"avatar\": 37,\"playerid\": 3},{\"nick\": \"Furkan\",\"score\": 270000,\"avatar\": 25,\"playerid\": 4},{\"nick\": \"Emre\",\"score\": 260000,\"avatar\": 38,\"playerid\": 5},{\"nick\": \"Nazlı\",\"score\": 250000,\"avatar\": 45,\"playerid\": 6},{\"nick\": \"Simge\",\"score\": 240000,\"avatar\": 37,\"playerid\": 7},{\"nick\": \"İlker\",\"score\": 230000,\"avatar\": 6,\"playerid\": 8},{\"nick\": \"Arzu\",\"score\": 220000,\"avatar\": 19,\"playerid\": 9},{\"nick\": \"Halil\",\"score\": 210000,\"avatar\": 30,\"playerid\": 10},{\"nick\": \"Arda\",\"score\": 200000,\"avatar\": 4,\"playerid\": 11},{\"nick\": \"Selin\",\"score\": 190000,\"avatar\": 29,\"playerid\": 12},{\"nick\": \"Gökçe\",\"score\": 180000,\"avatar\": 20,\"playerid\": 13},{\"nick\": \"Mert\",\"score\": 170000,\"avatar\": 24,\"playerid\": 14}]}";

        public static Binding LeagueCount = new Binding(0);

        /// <summary>
        /// Fixed sample values shown alongside the mock group list.
        /// </summary>
        public Binding MockRank = new Binding(8);
        public Binding MockScore = new Binding(245000);
        public Binding MockPromotionZone = new Binding(5);
        public Binding MockRelegationZone = new Binding(5);
        public Binding MockPlayerCount = new Binding(0);
        public Binding MockPromotionRank = new Binding(2);
        public Binding MockSafeRank = new Binding(7);
        public Binding MockRelegationRank = new Binding(12);

        /// <summary>
        /// LeagueId is used as a 1-based index into LeagueInfo; with 5 leagues, id 5 reads index 4
        /// and id 6 returns early; id 0 skips divisions but still sets the league list and count.
        /// </summary>
        public void UpdateLeagueInfo()
        {
            if (LeagueInfoModel.LeagueInfo.Count == 0 || LeagueInfoModel.LeagueInfo.Count < MyLeagueModel.LeagueId)
                return;

            if (LeagueListBinding != null)
            {
                LeagueListBinding.Value = LeagueInfoModel.LeagueInfo;
            }

            if (DivisionListBinding != null && MyLeagueModel.LeagueId > 0)
            {
                MyLeagueId.Value = MyLeagueModel.LeagueId;
                DivisionListBinding.Value = LeagueInfoModel.LeagueInfo[MyLeagueModel.LeagueId - 1].Divisions;
            }

            LeagueCount.Value = LeagueInfoModel.LeagueInfo.Count;
        }
    }
}
