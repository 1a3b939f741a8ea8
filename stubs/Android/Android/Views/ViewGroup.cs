// Stand-in for android.view.ViewGroup: a view that holds child views, and its layout parameters.
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    public class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public View GetChildAt(int index) => children[index];

        public void AddView(View child)
        {
            // A child that already has a parent is accepted here; Android's AddView throws
            // IllegalStateException.
            child.parent = this;
            children.Add(child);
        }

        public void RemoveAllViews()
        {
            foreach (var child in children) child.parent = null;
            children.Clear();
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public int Width;
            public int Height;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }
        }
    }
}
