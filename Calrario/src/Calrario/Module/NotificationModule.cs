/*
 * Holds notification data in a binding that starts null and is replaced wholesale by SetInfo.
 */
using Velleza;

namespace Calrario.Module
{
    public class NotificationModule : Group2D, IBindingContext
    {
        public Binding NotificationInfo = new Binding(null);

        public void SetInfo(Dynamic param)
        {
            NotificationInfo.Value = param;
        }
    }
}
