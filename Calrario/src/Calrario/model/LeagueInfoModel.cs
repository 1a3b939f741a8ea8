/*
 * Holds the league catalogue as a static list of InfoModel entries. Each entry is deserialized
 * from JSON with three names, a division list and a duration. Assigning the list stores a fresh
 * list of the given items, so later changes to the caller's list don't reach it. A null assignment
 * is ignored. MyLeagueInfoModel reads entry n - 1 as league n, so the list order must follow the
 * league ids.
 */
using System.Collections.Generic;
using Calrario.Model;
using Velleza;

namespace Calrario.Model
{
    public class LeagueInfoModel : JsonModel
    {
        static List<InfoModel> leagueInfo = new List<InfoModel>();
        public static List<InfoModel> LeagueInfo
        {
            get {
                return leagueInfo;
            }
            set {
                if (value == null)
                {
                    return;
                }
                List<InfoModel> copy = new List<InfoModel>();
                foreach (var item in value)
                {
                    copy.Add(item);
                }
                leagueInfo = copy;
            }
        }
    }
    public class InfoModel : JsonModel
    {
        public int LeagueId
        {
            get; set;
        }
        public string NameTR
        {
            get; set;
        }
        public string NameEN
        {
            get; set;
        }
        public string NameDE
        {
            get; set;
        }
        public List<object> Divisions
        {
            get; set;
        }
        public long Duration
        {
            get; set;
        }

        /// <summary>
        /// Chooses the name by UserPreferences.Language. Any other language, for example "fr",
        /// falls back to NameEN.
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
        public override void Deserialize(object json)
        {
            if (json == null)
            {
                return;
            }
            base.Deserialize(json);
            // NameTR comes from the plain "desc" key, and the other two names from suffixed keys.
            NameTR = TypeExtensions.ToString(json, "desc");
            NameEN = TypeExtensions.ToString(json, "desc_en");
            NameDE = TypeExtensions.ToString(json, "desc_de");
            LeagueId = TypeExtensions.ToInt(json, "id");
            // Divisions keeps the raw JSON values; NextDivision compares them as text.
            Divisions = TypeExtensions.ToList<object>((Dynamic)json, "divlist");
            // Stored as received. MyLeagueInfoModel.Duration divides it by 1000.
            Duration = TypeExtensions.ToLong(json, "duration");
        }
    }
}
