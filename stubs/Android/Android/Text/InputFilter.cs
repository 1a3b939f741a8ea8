// Stand-in for android.text.InputFilter and its LengthFilter, which edits pass through.
namespace Android.Text
{
    public interface IInputFilter
    {
        /// <summary>What replaces dest[dstart, dend) instead of source[start, end), or null to keep source.</summary>
        string Filter(string source, int start, int end, string dest, int dstart, int dend);
    }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        private readonly int max;

        public InputFilterLengthFilter(int max)
        {
            this.max = max;
        }

        public string Filter(string source, int start, int end, string dest, int dstart, int dend)
        {
            int keep = max - (dest.Length - (dend - dstart));
            if (keep >= end - start) return null;
            return keep <= 0 ? "" : source.Substring(start, keep);
        }
    }
}
