// Stand-in for Android.Text's text watcher events.
using System;

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text, int start, int beforeCount, int afterCount)
        {
            Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount;
        }

        public string Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    /// <summary>
    /// Has no Editable property, unlike Xamarin.Android's class.
    /// </summary>
    public class AfterTextChangedEventArgs : EventArgs { }
}
