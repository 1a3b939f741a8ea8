/*
 * Holds one player entry for table invites. Decode fills it from a dictionary and sets only the
 * fields whose keys are present, so a partial update keeps earlier values. IsFriend and
 * LastInviteTime are never read from the data. IsInvited works out the invite state from
 * LastInviteTime, so setting that time marks the player invited for ten timer-seconds.
 */
using Velleza;
using System.Collections;

namespace Calrario.Model
{
    public class TableInviteModel
    {
        public long PlayerId { get; set; }
        public string Nick { get; set; }
        public long AvatarId { get; set; }
        public long FacebookId { get; set; }
        public long Money { get; set; }
        public int Level { get; set; }
        public string Country { get; set; }
        /// <summary>
        /// Uses integer division by 1000. Example with LastInviteTime 5000: at timer 14999 the
        /// result is 9, which is true; at 15000 it is 10, which is false. With the default of 0,
        /// the value is true until the timer reaches 10000.
        /// </summary>
        public bool IsInvited { get { return (Platform.GetActualTimer() - LastInviteTime) / 1000 < 10; } }
        public bool IsFriend { get; set; }
        public bool IsGinner { get; set; }
        public long LastInviteTime { get; set; }

        public void Decode(object source)
        {
            // A source that is not an IDictionary leaves every property unchanged.
            if (source is IDictionary data)
            {
                if (data.Contains("id"))
                    PlayerId = data.ToLong("id");
                if (data.Contains("name"))
                    Nick = data.ToString("name");
                if (data.Contains("avatar"))
                    AvatarId = data.ToLong("avatar");
                if (data.Contains("faceId"))
                    FacebookId = data.ToLong("faceId");
                if (data.Contains("money"))
                    Money = data.ToLong("money");
                if (data.Contains("isGinner"))
                    IsGinner = data.ToBool("isGinner");
                if (data.Contains("level"))
                    Level = data.ToInt("level");
                if (data.Contains("country"))
                    Country = data.ToString("country");
            }
        }
    }
}
