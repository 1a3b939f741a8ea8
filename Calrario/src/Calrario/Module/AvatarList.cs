/*
 * Avatar list module whose Init just runs the inherited AvatarShowModule setup.
 */
namespace Calrario.Module
{
    public class AvatarList : AvatarShowModule
    {
        public override void Init()
        {
            base.Init();
        }
    }
}
