// Stand-in for the system services that android.content.Context hands out.
namespace Android.Content
{
    public partial class Context
    {
        public const string ActivityService = "activity";

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            return name == ActivityService ? new Android.App.ActivityManager() : name == WifiService ? new Android.Net.Wifi.WifiManager() : null;
        }
    }
}
