using System;
using Velleza;

namespace Calrario.Model
{
    public class MergeFbFriendsModel : JsonModel
    {
        public int FriendCount;
        public string FriendIds;

        /// <summary>
        /// Splits the "ids" string on commas and keeps empty entries, so "1,,2" gives three items.
        /// </summary>
        public string[] FriendIdsList
        {
            get {
                return FriendIds.Split(",", StringSplitOptions.None);
            }
        }
        public override void Deserialize(object json)
        {
            base.Deserialize(json);
            FriendCount = TypeExtensions.ToInt(json, "count");
            FriendIds = TypeExtensions.ToString(json, "ids");
        }
    }
}
