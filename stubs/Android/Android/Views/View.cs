// Stand-in for android.view.View: a view's state, focus, clicks, touches and layout.
using System;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        internal ViewGroup parent;
        internal Window window;
        private Color background;
        private int[] padding = new int[4];

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public bool Clickable { get; set; }
        public int Id { get; set; }

        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler Click;
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;

        public void SetBackgroundColor(Color color) => background = color;
        public void SetPadding(int left, int top, int right, int bottom) => padding = new[] { left, top, right, bottom };

        /// <summary>Makes this view its window's focused view.</summary>
        public bool RequestFocus()
        {
            // Always succeeds and notifies only this view; on Android, a view that cannot take
            // focus returns false, and the view losing focus gets FocusChange with HasFocus false.
            View root = this;
            while (root.parent != null) root = root.parent;
            if (root.window != null) root.window.CurrentFocus = this;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public bool DispatchTouchEvent(MotionEvent e) => OnTouchEvent(e);
        public virtual bool OnTouchEvent(MotionEvent e) => false;

        /// <summary>Places the view; a dialog lays out its window once it shows.</summary>
        public void Layout(int l, int t, int r, int b) => LayoutChange?.Invoke(this, new LayoutChangeEventArgs(l, t, r, b));

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public class LayoutChangeEventArgs : EventArgs
        {
            public LayoutChangeEventArgs(int left, int top, int right, int bottom)
            {
                Left = left; Top = top; Right = right; Bottom = bottom;
            }
            public int Left { get; }
            public int Top { get; }
            public int Right { get; }
            public int Bottom { get; }
        }
    }
}
