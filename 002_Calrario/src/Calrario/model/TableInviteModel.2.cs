using System.Collections;

namespace Calrario.Model
{
    public class TableInviteModel
    {
        public long PlayerId { get; set; }
        public string Nick { get; set; }
        public long AvatarId { get; set; }
        public long Money { get; set; }
        public int Level { get; set; }
        public string Country { get; set; }
        /// <summary>
        /// True for 10 seconds after LastInviteTime, measured with GetActualTimer in milliseconds.
        /// Example: 9500 ms ago is true, and 10000 ms ago is false.
        /// </summary>
        public bool IsInvited { get { return (Velleza.Platform.GetActualTimer() - LastInviteTime) / 1000 < 10; } }

        public bool IsFriend { get; set; }
        public bool IsGinner { get; set; }
        public long LastInviteTime { get; set; }

        /// <summary>
        /// Only keys present in the source are applied, so a partial payload keeps the earlier
        /// values. A source that is not an IDictionary changes nothing.
        /// </summary>
        public void Decode(object source)
        {
            if (source is IDictionary item)
            {
                if (item.Contains("id"))
                    PlayerId = Velleza.TypeExtensions.ToLong(item, "id");
                if (item.Contains("name"))
                    Nick = Velleza.TypeExtensions.ToString(item, "name");
                if (item.Contains("avatar"))
                    AvatarId = Velleza.TypeExtensions.ToLong(item, "avatar");
                if (item.Contains("money"))
                    Money = Velleza.TypeExtensions.ToLong(item, "money");
                if (item.Contains("isGinner"))
                    IsGinner = Velleza.TypeExtensions.ToBool(item, "isGinner");
                if (item.Contains("level"))
                    Level = Velleza.TypeExtensions.ToInt(item, "level");
                if (item.Contains("country"))
                    Country = Velleza.TypeExtensions.ToString(item, "country");
            }
        }
    }
}
