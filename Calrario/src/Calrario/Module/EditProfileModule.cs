/*
 * Edits the player's avatar and nickname. Init resets the edit state through EditProfile, which
 * copies the current avatar and nick from GlobalModel into static bindings and the Changes map,
 * then hands the selected-avatar binding to AvatarShowModule. ChangeAvatar records a pick locally,
 * while SaveProfile and ChangeNick send Profile messages through GameNetwork. All of this state is
 * static, so every instance shares it. EditProfile must run before ChangeAvatar, because Changes
 * is null until then and writing to it would throw.
 */
using Calrario.Model;
using Calrario.Net;
using Velleza;

namespace Calrario.Module
{
    public class EditProfileModule : ListModule
    {
        public override void Init()
        {
            SetupListBinding();
            EditProfile();
        }

        public static Binding SelectedAvatarId = new Binding(GlobalModel.myAvatarId);
        public static Binding SelectdAvatarLevel = new Binding(GlobalModel.myLevelId);
        public static Binding TotalPrice = new Binding(0);
        public static Binding SelectedNick = new Binding(GlobalModel.myNick);
        /// <summary>
        /// Pending edits keyed "nick" and "avatarId", rebuilt by each EditProfile call.
        /// </summary>
        public static Dynamic Changes;

        /// <summary>
        /// Does nothing when the pick is the player's current avatar, so TotalPrice keeps its old
        /// value. Otherwise the id goes into the binding and Changes, and price replaces TotalPrice
        /// rather than adding to it.
        /// </summary>
        public static void ChangeAvatar(int sAvatarId, long price)
        {
            if (GlobalModel.myAvatarId != sAvatarId)
            {
                SelectedAvatarId.Value = sAvatarId;
                var selectedAvatarId = (int)SelectedAvatarId.Value;
                Changes["avatarId"] = SelectedAvatarId.Value = sAvatarId;
                TotalPrice.Value = price;
            }
        }

        /// <summary>
        /// Sends only when avatarId differs from the current avatar, and passes chip through
        /// unchanged. The binding is updated right after the send call.
        /// </summary>
        public void SaveProfile(long avatarId, int chip)
        {
            if (GlobalModel.myAvatarId != avatarId)
            {
                GameNetwork.sendByInstance((int)message.MasterMessage, new Dynamic
                {
                    ["t"] = (int)message.Profile,
                    ["avatar"] = avatarId,
                    ["chip"] = chip,
                });
                SelectedAvatarId.Value = avatarId;
            }
        }

        public static void EditProfile()
        {
            TotalPrice.Value = 0;
            Changes = new Dynamic()
            {
                ["nick"] = GlobalModel.myNick,
                ["avatarId"] = GlobalModel.myAvatarId
            };
            SelectedAvatarId.Value = GlobalModel.myAvatarId;
            SelectedNick.Value = GlobalModel.myNick;
            AvatarShowModule.mySelectedAvatarId = SelectedAvatarId;
        }

        /// <summary>
        /// Opens the keyboard prefilled with the current nick. The callback sends a name change
        /// only for non-empty text that differs from it. Equals is case-sensitive, so a change of
        /// letter case alone counts as a new name.
        /// </summary>
        public void ChangeNick()
        {
            string nick = GlobalModel.myNick;
            GetInput(nick, () =>
            {
                nick = Keyboard.Text;
                if (!string.IsNullOrEmpty(nick) && !nick.Equals(GlobalModel.myNick))
                {
                    GameNetwork.sendByInstance((int)message.MasterMessage, new Dynamic
                    {
                        ["t"] = (int)message.Profile,
                        ["name"] = nick,
                    });
                }
            });
        }

        /// <summary>
        /// Type and text are set before Show, so the keyboard opens as a normal keyboard already
        /// holding value. action runs as its callback.
        /// </summary>
        static void GetInput(string value, System.Action action)
        {
            Keyboard.Type = KeyboardType.Normal;
            Keyboard.Text = value;
            Keyboard.Show(action, null);
        }
    }
}
