// Stand-in for android.content.Intent: an action and its data URI.
namespace Android.Content
{
    public class Intent : Java.Lang.Object
    {
        public Intent() { }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
    }
}
