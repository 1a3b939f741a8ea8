/*
 * The player's current league placement as received from the server: zone sizes, Rem, league id,
 * division, group size and combined id. Serialize and Deserialize use the same keys, so
 * MyLeagueModel can store an instance and read it back. Names, duration and next division are not
 * stored but looked up in LeagueInfoModel.LeagueInfo. The names use this instance's LeagueId,
 * while Duration and NextDivision use MyLeagueModel.LeagueId.
 */
using Calrario.Model;
using Velleza;

namespace Calrario.Model
{
    public class MyLeagueInfoModel : JsonModel
    {
        public int PromoteZone { get; set; }
        /// <summary>
        /// Read with ToLong, so any fraction in the JSON is dropped.
        /// </summary>
        public double Rem { get; set; }
        /// <summary>
        /// Set to Platform.RealTime on each Deserialize and not serialized, so a reloaded copy
        /// carries its reload time.
        /// </summary>
        public double RemReceivedTime { get; set; }

        /// <summary>
        /// Any lookup failure yields "". Examples are LeagueId 0, which gives index -1, or an id
        /// beyond the list.
        /// </summary>
        public string NameTR
        {
            get {
                try
                {
                    return LeagueInfoModel.LeagueInfo[LeagueId - 1].NameTR;
                }
                catch
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Same lookup and empty fallback as NameTR.
        /// </summary>
        public string NameEN
        {
            get {
                try
                {
                    return LeagueInfoModel.LeagueInfo[LeagueId - 1].NameEN;
                }
                catch
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Same lookup and empty fallback as NameTR.
        /// </summary>
        public string NameDE
        {
            get {
                try
                {
                    return LeagueInfoModel.LeagueInfo[LeagueId - 1].NameDE;
                }
                catch
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Uses the stored MyLeagueModel.LeagueId, not this instance's LeagueId. Returns the
        /// division after the current one. From the last division it moves to the first division of
        /// the next league, or to the current league's first when already in the last league.
        /// Returns null when Division is not in the list, and "" when the stored league is not.
        /// </summary>
        public string NextDivision
        {
            get {
                var leagueList = LeagueInfoModel.LeagueInfo;
                if (leagueList.Count < MyLeagueModel.LeagueId || MyLeagueModel.LeagueId < 1)
                {
                    return "";
                }
                var currentDiv = leagueList[MyLeagueModel.LeagueId - 1].Divisions;
                var nextDiv = MyLeagueModel.LeagueId < leagueList.Count ? leagueList[MyLeagueModel.LeagueId].Divisions : currentDiv;
                string res = null;
                for (int i = 0; i < currentDiv.Count; i++)
                {
                    // Compared as text, since Divisions holds raw JSON values.
                    if (currentDiv[i].ToString() == Division)
                    {
                        if (i + 1 < currentDiv.Count)
                        {
                            res = currentDiv[i + 1].ToString();
                            break;
                        }
                        res = nextDiv[0].ToString();
                        break;
                    }
                }
                return res;
            }
        }
        /// <summary>
        /// Integer division by 1000, so 86400000 becomes 86400 and 1500 becomes 1. Returns 1 when
        /// the stored league id has no catalogue entry.
        /// </summary>
        public long Duration
        {
            get {
                try
                {
                    var leagueList = LeagueInfoModel.LeagueInfo;
                    return leagueList[MyLeagueModel.LeagueId - 1].Duration / 1000;
                }
                catch
                {
                    return 1;
                }
            }
        }

        public int DemoteZone { get; set; }
        public int LeagueId { get; set; }
        /// <summary>
        /// Set only when "instantscore" is present; otherwise it keeps its prior value, null on a
        /// fresh instance.
        /// </summary>
        public long? InstantScore { get; set; }
        public int GroupSize { get; set; }
        public string Division { get; set; }
        public bool InstaPromoteDivChange { get; set; }
        public int CombinedId { get; set; }

        /// <summary>
        /// Keys mirror Deserialize, so a copy stored through MyLeagueModel.PrevLeagueInfo keeps
        /// these fields. The looked-up names and RemReceivedTime are not written.
        /// </summary>
        public override object Serialize()
        {
            return new Dynamic()
            {
                ["promotioncount"] = PromoteZone,
                ["rem"] = Rem,
                ["degradecount"] = DemoteZone,
                ["id"] = LeagueId,
                ["instantscore"] = InstantScore,
                ["groupsize"] = GroupSize,
                ["division"] = Division,
                ["promotediv"] = InstaPromoteDivChange,
                ["combinedid"] = CombinedId
            };
        }

        public override void Deserialize(object json)
        {
            if (json == null)
            {
                return;
            }
            base.Deserialize(json);
            PromoteZone = TypeExtensions.ToInt(json, "promotioncount");
            Rem = TypeExtensions.ToLong(json, "rem");
            RemReceivedTime = Platform.RealTime;
            DemoteZone = TypeExtensions.ToInt(json, "degradecount");
            LeagueId = TypeExtensions.ToInt(json, "id");
            if (((Dynamic)json).ContainsKey("instantscore"))
            {
                InstantScore = TypeExtensions.ToLong(json, "instantscore");
            }
            GroupSize = TypeExtensions.ToInt(json, "groupsize");
            Division = TypeExtensions.ToString(json, "division");
            InstaPromoteDivChange = TypeExtensions.ToBool(json, "promotediv");
            CombinedId = TypeExtensions.ToInt(json, "combinedid");
        }

        /// <summary>
        /// Unknown languages fall back to NameEN. A league missing from the catalogue gives "" in
        /// any language.
        /// </summary>
        public string LocaleName
        {
            get {
                switch (UserPreferences.Language)
                {
                    case "tr":
                        return NameTR;
                    case "en":
                        return NameEN;
                    case "de":
                        return NameDE;
                    default:
                        return NameEN;
                }
            }
        }
    }
}
