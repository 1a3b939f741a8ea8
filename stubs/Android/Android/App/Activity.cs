// Stand-in for android.app.Activity: its window, intent, lifecycle callbacks and UI thread.
using System;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Activity : Context
    {
        public Activity()
        {
            Window = new Window(this);
        }

        public Window Window { get; }
        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }

        public bool RequestWindowFeature(WindowFeatures featureId) => Window.RequestFeature(featureId);
        public void SetContentView(View view) => Window.SetContentView(view);
        public void RunOnUiThread(Action action) => UiThread.Run(action);
        /// <summary>
        /// Only sets IsFinishing here; on Android, finish() also closes the activity, which then
        /// receives OnPause and OnDestroy.
        /// </summary>
        public void Finish() => IsFinishing = true;

        /// <summary>
        /// Android throws SuperNotCalledException when an override skips base.OnCreate; this empty
        /// body checks nothing.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        protected virtual void OnPause() { }
        protected virtual void OnResume() { }
        protected virtual void OnDestroy() { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }

        /// <summary>Android's default back: the activity finishes.</summary>
        public virtual void OnBackPressed() => Finish();

        // The stand-in device drives the lifecycle through these, on the UI thread.
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        public void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        public void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
        public void PerformPause() => OnPause();
        public void PerformResume() => OnResume();
        public void PerformDestroy() => OnDestroy();
    }
}
