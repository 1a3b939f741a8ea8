// Stand-in for android.view.Window: a window's settings and its view tree.
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public class Window : Java.Lang.Object
    {
        private int features;
        private GravityFlags gravity;
        private Drawable background;
        private WindowManagerFlags flags;
        private int width = -1, height = -1;
        private SoftInput softInputMode;

        public Window(Context context)
        {
            Context = context;
            DecorView = new ViewGroup(context) { window = this };
        }

        /// <summary>The window on top, which the stand-in device's keys reach: the last one shown.</summary>
        public static Window Front { get; internal set; }

        /// <summary>The stand-in device's screen, and the height of its touch keyboard at the screen's bottom.</summary>
        public static int ScreenWidth = 720, ScreenHeight = 1280, KeyboardHeight = 380;

        public Context Context { get; }
        public View DecorView { get; }
        public View CurrentFocus { get; internal set; }

        public bool RequestFeature(WindowFeatures featureId)
        {
            features |= 1 << (int)featureId;
            return true;
        }

        public void SetGravity(GravityFlags gravity) => this.gravity = gravity;
        public void SetBackgroundDrawable(Drawable drawable) => background = drawable;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => this.flags = (this.flags & ~mask) | (flags & mask);
        public void ClearFlags(WindowManagerFlags flags) => this.flags &= ~flags;
        public void SetSoftInputMode(SoftInput mode) => softInputMode = mode;

        public void SetLayout(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void SetContentView(View view)
        {
            var decor = (ViewGroup)DecorView;
            decor.RemoveAllViews();
            decor.AddView(view);
        }
    }
}
