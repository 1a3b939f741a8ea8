// Stand-in for Android's android.content.Context (Mono.Android binding).
namespace Android.Content
{
    public partial class Context : Java.Lang.Object
    {
    }
}
