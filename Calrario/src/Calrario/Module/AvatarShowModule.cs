/*
 * Shows the avatars a player can pick. Init prepares the list binding through SetupListBinding,
 * then GetAvatars awaits Api.Avatar and stores its result. Both bindings start from the player's
 * avatar and level ids in GlobalModel.
 */
using Calrario.Model;
using Calrario.Net;
using Velleza;

namespace Calrario.Module
{
    public class AvatarShowModule : ListModule
    {
        public static Binding mySelectedAvatarId = new Binding(GlobalModel.myAvatarId);
        public Binding MyLevel = new Binding(GlobalModel.myLevelId);

        public ListBinding AvatarList;

        public override void Init()
        {
            SetupListBinding();
            GetAvatars();
        }

        public async void GetAvatars()
        {
            this.AvatarList = new ListBinding();

            ListBinding.Value = await Api.Avatar();
        }
    }
}
