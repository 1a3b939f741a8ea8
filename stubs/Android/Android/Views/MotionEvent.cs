// Stand-in for android.view.MotionEvent: a touch that the stand-in device delivers to a view.
namespace Android.Views
{
    public class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions ActionMasked { get; private set; }
        float x, y;

        public float GetX() { return x; }
        public float GetY() { return y; }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
        {
            return new MotionEvent { ActionMasked = action, x = x, y = y };
        }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
    }
}
