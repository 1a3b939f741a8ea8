// Stand-in for android.graphics.drawable.Drawable and ColorDrawable, a drawable of one colour.
namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }

    public class ColorDrawable : Drawable
    {
        private readonly Color color;

        public ColorDrawable(Color color)
        {
            this.color = color;
        }
    }
}
