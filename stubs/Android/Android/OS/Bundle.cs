// Stand-in for android.os.Bundle, an activity's saved state (nothing in it is read).
namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }
}
