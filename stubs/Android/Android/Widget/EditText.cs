// Stand-in for android.widget.EditText: text with a caret that the stand-in device's soft keyboard types into.
using Android.Content;

namespace Android.Widget
{
    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }

        public void SetSelection(int index) => selection = index;

        /// <summary>The soft keyboard commits text at the caret: a key one character, dictation a phrase at once.</summary>
        public void Type(string text) => selection += Replace(selection, selection, text);
    }
}
