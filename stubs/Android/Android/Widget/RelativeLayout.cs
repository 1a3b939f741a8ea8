// Stand-in for android.widget.RelativeLayout and its layout rules.
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            private readonly int[] rules = new int[22];

            public LayoutParams(int width, int height) : base(width, height) { }

            public void AddRule(LayoutRules verb) => AddRule(verb, -1);
            /// <summary>
            /// Rules go into a private array that nothing reads, so unlike Android they never
            /// position the child.
            /// </summary>
            public void AddRule(LayoutRules verb, int subject) => rules[(int)verb] = subject;
        }
    }

    public enum LayoutRules
    {
        LeftOf = 0,
        AlignParentRight = 11,
        CenterVertical = 15,
    }
}
