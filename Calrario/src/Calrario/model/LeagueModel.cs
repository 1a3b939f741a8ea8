/*
 * Fetches and caches the player's league group standing. UpdateLeague is the entry point. It
 * reloads the league catalogue when it is empty or the player changed. While the player still has
 * counted plays left, it clears MyLeagueModel's stored data and returns the cached League without
 * a request. Otherwise it calls Api.LeagueList, at most once per refresh interval unless forced. A
 * changed in-group list is sorted, ranks and rank-change codes are derived against the ranks saved
 * last time, and results go to MyLeagueModel and tagged bindings. League, PlayCount, lastPlayerId
 * and _lastRefreshTime are static and shared by all callers.
 */
using System.Threading.Tasks;
using Calrario.Model;
using Calrario.Net;
using Velleza;
using System.Linq;
using System.Collections.Generic;

namespace Calrario.Model
{
    public class LeagueModel : JsonModel
    {
        public bool Success;
        public List<GroupInfoModel> List;
        public int RemainingPlayCount;
        public MyLeagueInfoModel MyLeagueInfo = new MyLeagueInfoModel();
        /// <summary>
        /// Passed to Api.LeagueList on the next refresh. UpdateLeague sends -1 instead after a
        /// player switch.
        /// </summary>
        public int ListVersion = -1;
        public MyLeagueInfoModel PrevLeagueInfo = new MyLeagueInfoModel();
        /// <summary>
        /// Defaults to true when the JSON has no "leagueStatus" key.
        /// </summary>
        public bool LeagueStatus;
        /// <summary>
        /// Defaults to false when the JSON has no "notModified" key.
        /// </summary>
        public bool NotModified;
        public int State;
        /// <summary>
        /// Codes compared with State in UpdateLeague.
        /// </summary>
        public int LEAGUE_STATE_NOTELIGIBLE = 1, LEAGUE_STATE_INGROUP = 2, LEAGUE_STATE_RESTARTING = 3;
        public int PrevRank;

        public override void Deserialize(object json)
        {
            if (json == null)
            {
                return;
            }
            base.Deserialize(json);

            Success = TypeExtensions.ToBool(json, "success");
            // With no "groupList" key, List keeps its earlier value, which is null on a fresh
            // instance.
            if (((Dynamic)json).ContainsKey("groupList"))
            {
                List = Deserialize<List<GroupInfoModel>>(TypeExtensions.ToObject(json, "groupList"));
            }
            RemainingPlayCount = TypeExtensions.ToInt(json, "remPlayCount");
            if (((Dynamic)json).ContainsKey("leagueInfo"))
            {
                // With no "leagueInfo" key, the empty default instance stays.
                MyLeagueInfo = Deserialize<MyLeagueInfoModel>(TypeExtensions.ToObject(json, "leagueInfo"));
            }
            LeagueStatus = ((Dynamic)json).ContainsKey("leagueStatus") ? TypeExtensions.ToBool(json, "leagueStatus") : true;
            NotModified = ((Dynamic)json).ContainsKey("notModified") ? TypeExtensions.ToBool(json, "notModified") : false;
            ListVersion = TypeExtensions.ToInt(json, "listVersion");
            State = TypeExtensions.ToInt(json, "state");
            PrevRank = TypeExtensions.ToInt(json, "prevRank");
            if (((Dynamic)json).ContainsKey("prevLeagueInfo"))
            {
                PrevLeagueInfo = Deserialize<MyLeagueInfoModel>(TypeExtensions.ToObject(json, "prevLeagueInfo"));
            }
        }

        /// <summary>
        /// Works on the static League and PlayCount, not on this instance. For example, 5 remaining
        /// plays from the server and 2 counted plays publish 3.
        /// </summary>
        public void IncreasePlayCount()
        {
            PlayCount[$"{GlobalModel.myId}"] = TypeExtensions.ToInt(PlayCount[$"{GlobalModel.myId}"]) + 1;
            Binding.DispatchByTag("LeagueModule:MyRemainingPlayCount", League.RemainingPlayCount
                                   - TypeExtensions.ToInt(PlayCount[$"{GlobalModel.myId}"]));
        }

        /// <summary>
        /// Least gap between timed refreshes, compared with the time elapsed since
        /// _lastRefreshTime.
        /// </summary>
        const long _refreshFrequency = 60000;
        public static long _lastRefreshTime;
        public static LeagueModel League = new LeagueModel();
        /// <summary>
        /// Player whose data League holds. A different GlobalModel.myId forces a catalogue reload
        /// and a full list request.
        /// </summary>
        private static long lastPlayerId = 0;
        /// <summary>
        /// Plays counted locally since the last server refresh, keyed by player id as text.
        /// </summary>
        public static Dynamic PlayCount = new Dynamic();

        public static async Task<LeagueModel> UpdateLeague(bool forced)
        {
            if (LeagueInfoModel.LeagueInfo.Count == 0 || lastPlayerId != GlobalModel.myId)
            {
                LeagueInfoModel.LeagueInfo = await Api.LeagueInfo();
            }
            // For example, RemainingPlayCount 3 with 1 counted play takes this branch: stored
            // league data is cleared and the cached League returned. A count of 0 remaining never
            // takes it.
            if (lastPlayerId == GlobalModel.myId && TypeExtensions.ToInt(PlayCount[$"{GlobalModel.myId}"]) < League.RemainingPlayCount && League.RemainingPlayCount != 0)
            {
                MyLeagueModel.ResetLeagueData();
                return League;
            }
            int listVersion = League.ListVersion;
            // A new player must not reuse the previous player's list version, so the full list is
            // requested.
            if (lastPlayerId != GlobalModel.myId)
            {
                listVersion = -1;
                forced = true;
            }
            // For example, a refresh at 100000 and a timer of 150000 gives a gap of 50000, which
            // is not above 60000, so no request is made unless forced or never refreshed.
            if (forced || Platform.GetActualTimer() - _lastRefreshTime > _refreshFrequency || _lastRefreshTime == 0)
            {
                lastPlayerId = GlobalModel.myId;
                // The server's RemainingPlayCount is the new baseline, so the local count restarts
                // at 0.
                PlayCount[$"{GlobalModel.myId}"] = 0;
                _lastRefreshTime = Platform.RealTime;
                var userLeague = await Api.LeagueList(listVersion);
                bool notModified = userLeague.NotModified;
                // The cached League is kept only when the reply is unmodified and the cached one
                // was successful and active.
                if (!notModified || !League.LeagueStatus || !League.Success)
                {
                    League = userLeague;
                }
                // A failed or inactive league returns before any stored rank data is touched.
                if (!League.LeagueStatus || !League.Success)
                {
                    return League;
                }
                // A previous result is present, so the saved ranks are cleared and the previous
                // rank and league info stored.
                if (League.PrevRank > 0)
                {
                    MyLeagueModel.OldRankList = null;
                    MyLeagueModel.PrevRank = League.PrevRank;
                    MyLeagueModel.PrevLeagueInfo = League.PrevLeagueInfo;
                }
                // Rank and league-id handling runs only on changed data.
                if (!notModified)
                {
                    if (League.State == League.LEAGUE_STATE_NOTELIGIBLE)
                    {
                        MyLeagueModel.LeagueId = 0;
                        MyLeagueModel.CombinedLeagueId = 0;
                    }
                    else if (League.State == League.LEAGUE_STATE_INGROUP || League.MyLeagueInfo.Rem > 0)
                    {
                        // Runs when in a group, or when MyLeagueInfo.Rem is above zero.
                        CheckLeagueParameters(League);
                    }
                    else if (League.State == userLeague.LEAGUE_STATE_RESTARTING)
                    {
                        // Restarting stores only the league ids. No ranks are computed.
                        MyLeagueModel.LeagueId = League.MyLeagueInfo.LeagueId;
                        MyLeagueModel.CombinedLeagueId = League.MyLeagueInfo.CombinedId;
                        Binding.DispatchByTag("LeagueModule:MyLeagueCombined", MyLeagueModel.CombinedLeagueId);
                    }
                }
            }
            return League;
        }

        /// <summary>
        /// The passed object is the static League, so the sorted List is what SaveRankChanges and
        /// SaveList read. SaveRankChanges must run before SaveList, because it compares against the
        /// ranks SaveList saved on the previous refresh.
        /// </summary>
        private static void CheckLeagueParameters(LeagueModel League)
        {
            // Sorts by score from high to low, with ties by lower id first. For example, scores 50
            // (id 9), 50 (id 4) and 30 give ids 4, 9, then the 30 row, ranked 1, 2 and 3.
            League.List = League.List.OrderByDescending(o => o.Score).ThenBy(o => o.Id).ToList();
            Binding.DispatchByTag("LeagueModule:MyGroupListCount", League.List.Count);
            for (var i = 0; i < League.List.Count; i++)
            {
                // The current player's score, ids and rank are written only if the player is in
                // the list.
                if (League.List[i].Id == GlobalModel.myId)
                {
                    MyLeagueModel.Score = League.List[i].Score;
                    Binding.DispatchByTag("LeagueModule:MyScore", MyLeagueModel.Score);
                    MyLeagueModel.LeagueId = League.MyLeagueInfo.LeagueId;
                    MyLeagueModel.CombinedLeagueId = League.MyLeagueInfo.CombinedId;
                    MyLeagueModel.Rank = i + 1;
                    Binding.DispatchByTag("LeagueModule:MyLeague", MyLeagueModel.LeagueId);
                    Binding.DispatchByTag("LeagueModule:MyLeagueCombined", MyLeagueModel.CombinedLeagueId);
                    Binding.DispatchByTag("LeagueModule:MyRank", i + 1);
                }
            }
            SaveRankChanges();
            SaveList();
        }

        /// <summary>
        /// Gives each listed player a code from their saved previous rank. Code 1 means no earlier
        /// rank, 2 means moved up (old 5, now 3), 0 means moved down, and the previous code is kept
        /// when the rank is unchanged.
        /// </summary>
        private static void SaveRankChanges()
        {
            long id, oldRank;
            Dynamic rankChangeList = new Dynamic();
            // OldRankList returns the whole stored map, so this checks whether this player saved
            // any ranks. If not, every row gets 1.
            if (MyLeagueModel.OldRankList.ContainsKey($"{GlobalModel.myId}"))
            {
                for (int i = 0; i < League.List.Count; i++)
                {
                    id = League.List[i].Id;
                    oldRank = TypeExtensions.ToInt(MyLeagueModel.OldRankList[$"{GlobalModel.myId}"], $"{id}");
                    // A saved rank of zero or below counts as not ranked before.
                    if (oldRank <= 0)
                    {
                        rankChangeList[$"{id}"] = 1;
                    }
                    else if (oldRank > i + 1)
                    {
                        rankChangeList[$"{id}"] = 2;
                    }
                    else if (oldRank < i + 1)
                    {
                        rankChangeList[$"{id}"] = 0;
                    }
                    else rankChangeList[$"{id}"] = TypeExtensions.ToInt(MyLeagueModel.RankChangeList[$"{GlobalModel.myId}"], $"{id}");
                }
            }
            else
            {
                for (int i = 0; i < League.List.Count; i++)
                {
                    id = League.List[i].Id;
                    rankChangeList[$"{id}"] = 1;
                }
            }
            // Stored first, because each SetRankChange reads its code back from RankChangeList.
            MyLeagueModel.RankChangeList = rankChangeList;
            League.List.ForEach(item => item.SetRankChange());
            // The current player's own row; a list he is not in leaves his rank change as it was.
            var mine = League.List.FirstOrDefault(item => item.Id == GlobalModel.myId);
            if (mine == null) return;
            MyLeagueModel.RankChange = mine.RankChange;
            Binding.DispatchByTag("LeagueModule:MyRankChange", MyLeagueModel.RankChange);
        }

        /// <summary>
        /// Saves each listed player's 1-based rank by id, as the baseline for the next
        /// SaveRankChanges.
        /// </summary>
        private static void SaveList()
        {
            Dynamic ranks = new Dynamic();
            for (int i = 0; i < League.List.Count; i++)
            {
                ranks[$"{League.List[i].Id}"] = i + 1;
            }
            MyLeagueModel.OldRankList = ranks;
        }
    }
}
