// Stand-in for Android's android.content.Context (Mono.Android binding): the system services it hands out and its content resolver.
namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string WifiService = "wifi";

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            return name == ActivityService ? new Android.App.ActivityManager() : name == WifiService ? new Android.Net.Wifi.WifiManager() : null;
        }
    }

    public class ContentResolver : Java.Lang.Object
    {
    }
}
