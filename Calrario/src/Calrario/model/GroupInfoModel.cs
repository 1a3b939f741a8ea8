/*
 * One player row of a league group. Deserialize fills nick, score, avatar and player id from JSON
 * and returns at once on null. SetRankChange then reads this row's code from the current player's
 * stored rank-change map.
 */
using Calrario.Model;
using Velleza;

namespace Calrario.Model
{
    public class GroupInfoModel : JsonModel
    {
        public string Nick;
        public long Score;
        public long AvatarId;
        public long Id;
        public int RankChange;

        public override void Deserialize(object json)
        {
            if (json == null)
            {
                return;
            }
            base.Deserialize(json);
            Nick = TypeExtensions.ToString(json, "nick");
            Score = TypeExtensions.ToLong(json, "score");
            AvatarId = TypeExtensions.ToLong(json, "avatar");
            Id = TypeExtensions.ToLong(json, "playerid");
        }

        public void SetRankChange()
        {
            // SaveRankChanges calls this after it stores RankChangeList, whose codes are 0 for
            // dropped, 1 for new or unranked and 2 for climbed.
            RankChange = TypeExtensions.ToInt(MyLeagueModel.RankChangeList[$"{GlobalModel.myId}"], $"{Id}");
        }
    }
}
