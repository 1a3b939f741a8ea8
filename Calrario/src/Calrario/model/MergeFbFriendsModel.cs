/*
 * Reads the friend count and the comma-separated id string returned by a Facebook friend merge.
 */
using Velleza;
using System;

namespace Calrario.Model
{
    public class MergeFbFriendsModel : JsonModel
    {
        public int FriendCount;
        public string FriendIds;
        public string[] FriendIdsList
        {
            get
            {
                // A new array is made on each get, and empty entries are kept, so "" gives one
                // empty string. A null FriendIds throws.
                return FriendIds.Split(",", StringSplitOptions.None);
            }
        }

        public override void Deserialize(object json)
        {
            base.Deserialize(json);
            FriendCount = json.ToInt("count");
            FriendIds = json.ToString("ids");
        }
    }
}
