// Stand-in for Android.Graphics.Color, a colour held as ARGB.
namespace Android.Graphics
{
    public struct Color
    {
        /// <summary>
        /// This stub exposes no way to read the packed value, unlike Xamarin.Android's Color, which
        /// has ToArgb and channel properties.
        /// </summary>
        private readonly int argb;

        public Color(int r, int g, int b, int a)
        {
            argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255);
        }

        public static Color Transparent => new Color(0, 0, 0, 0);
        public static Color White => new Color(255, 255, 255, 255);
    }
}
