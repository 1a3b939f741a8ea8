// Stand-in for android.app.ActivityManager: the device configuration the app asks about.
using Android.Content.PM;

namespace Android.App
{
    public class ActivityManager : Java.Lang.Object
    {
        /// <summary>The OpenGL ES version the stand-in device supports (0x20000 is 2.0).</summary>
        public static int GlEsVersion = 0x20000;

        public ConfigurationInfo DeviceConfigurationInfo => new ConfigurationInfo { ReqGlEsVersion = GlEsVersion };
    }
}
