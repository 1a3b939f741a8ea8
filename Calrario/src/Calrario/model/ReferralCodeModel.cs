/*
 * Reads the two results of code lookups from JSON. Both classes take "success", "code" and "msg"
 * into Success, ErrorCode and ErrorMessage. InviteCodeModel adds the target player's id, avatar
 * and nick, and ReferralCodeModel adds a player id with its referral code.
 */
using Velleza;

namespace Calrario.Model
{
    public class InviteCodeModel : Velleza.JsonModel
    {
        public bool Success;
        public string ErrorCode;
        public string ErrorMessage;
        public int TargetId;
        public long Avatar;
        public string Nick;

        public override void Deserialize(object json)
        {
            if (json == null) return;

            base.Deserialize(json);
            Success = json.ToBool("success");
            ErrorCode = json.ToString("code");
            ErrorMessage = json.ToString("msg");
            TargetId = json.ToInt("targetId");
            Avatar = json.ToLong("avatar");
            // The nick comes from the "name" key.
            Nick = json.ToString("name");
        }
    }

    public class ReferralCodeModel : Velleza.JsonModel
    {
        public bool Success;
        public string ErrorCode;
        public string ErrorMessage;
        public long PlayerId;
        public string ReferralCode;

        public override void Deserialize(object json)
        {
            if (json == null) return;

            base.Deserialize(json);
            Success = json.ToBool("success");
            ErrorCode = json.ToString("code");
            ErrorMessage = json.ToString("msg");
            PlayerId = json.ToLong("playerId");
            ReferralCode = json.ToString("referralCode");
        }
    }
}
