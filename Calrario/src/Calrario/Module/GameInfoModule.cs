using Velleza;
using Calrario.Net;
using Calrario.Model;

namespace Calrario.Module
{
    public class GameInfoModule : UISprite, IBindingContext
    {
        /// <summary>
        /// Binds the Velleza game info type so bound views can read it by this name.
        /// </summary>
        public Binding GameInfo = new Binding(typeof(Velleza.GameInfo));
    }
}
