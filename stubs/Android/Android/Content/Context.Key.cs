// Stand-in for Android's android.content.Context (Mono.Android binding): the Wi-Fi service's name and settings.
namespace Android.Content
{
	public partial class Context
	{
		public const string WifiService = "wifi";

		public ContentResolver ContentResolver { get; } = new ContentResolver();
	}

	public class ContentResolver : Java.Lang.Object
	{
	}
}
