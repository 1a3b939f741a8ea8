// Stand-in for Android's android.app.Application (Mono.Android binding).
namespace Android.App
{
    public partial class Application : Android.Content.Context
    {
        public Android.Content.Context ApplicationContext => this;
    }
}
