// Stand-in for android.content.pm.ConfigurationInfo: the device's hardware configuration.
namespace Android.Content.PM
{
    public class ConfigurationInfo : Java.Lang.Object
    {
        public int ReqGlEsVersion;
    }
}
