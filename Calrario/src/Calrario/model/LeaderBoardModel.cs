/*
 * Fetches the leaderboard's general, daily and xp lists and keeps the last good result in a static
 * cache. Refresh asks the API again only when the cache is older than the refresh interval or was
 * never filled; otherwise it hands back the cached model.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Velleza;

namespace Calrario.Model
{
    public class LeaderBoardModel : JsonModel
    {
        /// <summary>
        /// Refresh interval in the same millisecond units as Platform.RealTime.
        /// </summary>
        private static long _refreshFrequency = 300000; //5 min in millisecond
        public List<LeaderBoardRow> General;
        public List<LeaderBoardRow> Daily;
        public List<LeaderBoardRow> Xp;

        private static LeaderBoardModel _leaderBoardModel;
        /// <summary>
        /// Zero means nothing has been stored yet, which forces the first call to fetch.
        /// </summary>
        private static long _lastFetchedTime;

        public static async Task<LeaderBoardModel> Refresh()
        {
            // With a last fetch at 1,000,000 and a current time of 1,200,000, the gap of 200,000
            // is under 300,000, so the cached model is returned.
            if (Platform.RealTime - _lastFetchedTime > _refreshFrequency || _lastFetchedTime == 0)
            {
                var lbm = await Net.Api.LeaderBoard<LeaderBoardModel>();
                // A result missing any of the three lists is dropped; the older cache, which may
                // still be null, is returned, and the next call fetches again.
                if (lbm.General != null && lbm.Daily != null && lbm.Xp != null)
                {
                    _leaderBoardModel = lbm;
                    _lastFetchedTime = Platform.RealTime;
                }
            }
            return _leaderBoardModel;
        }

        public override void Deserialize(object json)
        {
            if (json == null) return;

            base.Deserialize(json);
            General = Deserialize<List<LeaderBoardRow>>(json.ToObject("general"));
            Daily = Deserialize<List<LeaderBoardRow>>(json.ToObject("daily"));
            Xp = Deserialize<List<LeaderBoardRow>>(json.ToObject("xp"));
        }
    }
    
    /// <summary>
    /// Plain property holder with no JSON reading, marked obsolete so the compiler warns on use.
    /// </summary>
    [Obsolete("Haxe clientta kullaniliyor")]
    public class FrLeaderBoardModel
    {
        public bool Success { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public long PlayerId { get; set; }
        public long FacebookId { get; set; }
        public string Nick { get; set; }
        public long AvatarId { get; set; }
        public long Money { get; set; }
        public int RankId { get; set; }
    }
}
