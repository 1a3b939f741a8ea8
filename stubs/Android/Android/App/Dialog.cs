// Stand-in for android.app.Dialog: a window over the activity; as on Android, dismissal is reported later on the UI thread.
using System;
using Android.Content;
using Android.Views;

namespace Android.App
{
    public class Dialog : Java.Lang.Object
    {
        private bool showing;
        private bool canceledOnTouchOutside = true;

        public Dialog(Context context)
        {
            Context = context;
            Window = new Window(context);
        }

        public Context Context { get; }
        public Window Window { get; }
        public event EventHandler DismissEvent;

        public void SetContentView(View view) => Window.SetContentView(view);
        public void SetCanceledOnTouchOutside(bool cancel) => canceledOnTouchOutside = cancel;

        public void Show() => UiThread.Run(() =>
        {
            showing = true;
            Window.Front = Window;
            // Android lays out a window once it shows; the stand-in measures no views and lays it over the keyboard.
            Window.DecorView.Layout(0, Window.ScreenHeight - Window.KeyboardHeight, Window.ScreenWidth, Window.ScreenHeight);
        });

        public void Dismiss() => UiThread.Run(() =>
        {
            if (!showing) return;
            showing = false;
            if (Window.Front == Window) Window.Front = null;
            UiThread.Post(() => DismissEvent?.Invoke(this, EventArgs.Empty));
        });
    }
}
