/*
 * Per-player league state kept across sessions. Each stored property loads a map from Storage
 * under its own key, reads or writes the entry for GlobalModel.myId, and saves the map back, so
 * several players on one device keep separate values. Missing entries read as -1 for the numbers
 * and null for PrevLeagueInfo. Score and RankChange are held in memory only. LeagueModel writes
 * here on each refresh, and ResetLeagueData clears the current player's entries.
 */
using System.Runtime.Versioning;
using Calrario.Model;
using Velleza;

namespace Calrario.Model
{
    public class MyLeagueModel
    {
        const string GroupRankKey = "__grouprankkey__";
        const string LeagueIdKey = "__leagueidkey__";
        const string CombinedLeagueIdKey = "__combinedleagueidkey__";
        const string LeagueListKey = "__leaguelistkey__";
        const string RankChangeKey = "__rankchangekey__";
        const string PrevRankKey = "__prevrankkey__";
        const string PrevLeagueInfoKey = "__prevleagueinfokey__";

        /// <summary>
        /// -1 when nothing is stored for this player, and 0 after ResetLeagueData.
        /// </summary>
        public static int Rank
        {
            get {
                var ranks = Storage.Load<Dynamic>(GroupRankKey);
                return ranks?.ContainsKey($"{GlobalModel.myId}") == true ? ranks.ToInt($"{GlobalModel.myId}") : -1;
            }
            set {
                // The map is loaded and saved back whole, so other players' entries are kept.
                var ranks = Storage.Load<Dynamic>(GroupRankKey) ?? new Dynamic();
                ranks[$"{GlobalModel.myId}"] = value;
                Storage.Save(GroupRankKey, ranks);
            }
        }

        public static int LeagueId
        {
            get {
                var leagueIds = Storage.Load<Dynamic>(LeagueIdKey);
                return leagueIds?.ContainsKey($"{GlobalModel.myId}") == true ? leagueIds.ToInt($"{GlobalModel.myId}") : -1;
            }
            set {
                var leagueIds = Storage.Load<Dynamic>(LeagueIdKey) ?? new Dynamic();
                leagueIds[$"{GlobalModel.myId}"] = value;
                Storage.Save(LeagueIdKey, leagueIds);
            }
        }
        public static int CombinedLeagueId
        {
            get {
                var combinedIds = Storage.Load<Dynamic>(CombinedLeagueIdKey);
                return combinedIds?.ContainsKey($"{GlobalModel.myId}") == true ? combinedIds.ToInt($"{GlobalModel.myId}") : -1;
            }
            set {
                var combinedIds = Storage.Load<Dynamic>(CombinedLeagueIdKey) ?? new Dynamic();
                combinedIds[$"{GlobalModel.myId}"] = value;
                Storage.Save(CombinedLeagueIdKey, combinedIds);
            }
        }

        /// <summary>
        /// Not saved to Storage, so these reset when the process restarts.
        /// </summary>
        public static long Score { get; set; }
        public static int RankChange { get; set; }
        public static Dynamic OldRankList
        {
            // Stores value under this player's id. ResetLeagueData stores null here.
            set {
                var users = Storage.Load<Dynamic>(LeagueListKey) ?? new Dynamic();
                users[$"{GlobalModel.myId}"] = value;
                Storage.Save(LeagueListKey, users);
            }
            // Returns the whole stored map, not this player's entry, so callers index it by myId
            // themselves. Returns an empty map when this player has nothing stored.
            get {
                var users = Storage.Load<Dynamic>(LeagueListKey);
                if (users?.ContainsKey($"{GlobalModel.myId}") != true)
                {
                    return new Dynamic();
                }
                return users;
            }
        }
        public static Dynamic RankChangeList
        {
            set {
                var users = Storage.Load<Dynamic>(RankChangeKey) ?? new Dynamic();
                users[$"{GlobalModel.myId}"] = value;
                Storage.Save(RankChangeKey, users);
            }
            // Like OldRankList, returns the whole map or an empty one.
            // GroupInfoModel.SetRankChange indexes it by myId.
            get {
                var users = Storage.Load<Dynamic>(RankChangeKey);
                if (users?.ContainsKey($"{GlobalModel.myId}") != true)
                {
                    return new Dynamic();
                }
                return users;
            }
        }

        public static int PrevRank
        {
            set {
                var users = Storage.Load<Dynamic>(PrevRankKey) ?? new Dynamic();
                users[$"{GlobalModel.myId}"] = value;
                Storage.Save(PrevRankKey, users);
            }
            get {
                var users = Storage.Load<Dynamic>(PrevRankKey);
                return users?.ContainsKey($"{GlobalModel.myId}") == true ? users.ToInt($"{GlobalModel.myId}") : -1;
            }
        }
        public static MyLeagueInfoModel PrevLeagueInfo
        {
            set {
                var users = Storage.Load<Dynamic>(PrevLeagueInfoKey) ?? new Dynamic();
                // Stored in serialized form and turned back into a MyLeagueInfoModel by the
                // getter.
                users[$"{GlobalModel.myId}"] = JsonModel.Serialize(value);
                Storage.Save(PrevLeagueInfoKey, users);
            }
            get {
                var users = Storage.Load<Dynamic>(PrevLeagueInfoKey);
                return users?.ContainsKey($"{GlobalModel.myId}") == true ? JsonModel.Deserialize<MyLeagueInfoModel>(users[$"{GlobalModel.myId}"]) : null;
            }
        }

        /// <summary>
        /// Clears only the current player's entries. Rank and league ids become 0, unlike the -1 of
        /// never stored. RankChange becomes 1, and the lists and PrevLeagueInfo become null.
        /// </summary>
        public static void ResetLeagueData()
        {
            Rank = 0;
            LeagueId = 0;
            CombinedLeagueId = 0;
            Score = 0;
            RankChange = 1;
            OldRankList = null;
            RankChangeList = null;
            PrevRank = 0;
            PrevLeagueInfo = null;
        }
    }
}
