// Stand-in for android.widget.Button, a text view that the stand-in device clicks with PerformClick.
using Android.Content;

namespace Android.Widget
{
    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }
}
