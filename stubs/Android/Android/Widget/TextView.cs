// Stand-in for android.widget.TextView: text and hint, input settings, text watchers and editor actions.
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        private string text = "";
        private IInputFilter[] filters = new IInputFilter[0];
        private Color hintColor;
        protected int selection;

        public TextView(Context context) : base(context) { }

        public string Hint { get; set; }
        public InputTypes InputType { get; set; }
        public ImeAction ImeOptions { get; set; }

        public event EventHandler<EditorActionEventArgs> EditorAction;
        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        /// <summary>Setting it is an edit of the whole text: it passes the filters and the watchers see it.</summary>
        public string Text
        {
            get => text;
            set { Replace(0, text.Length, value ?? ""); selection = 0; }
        }

        public void SetHintTextColor(Color color) => hintColor = color;
        public void SetFilters(IInputFilter[] filters) => this.filters = filters;

        /// <summary>The editor's return key was pressed with this action.</summary>
        public void OnEditorAction(ImeAction actionCode) => EditorAction?.Invoke(this, new EditorActionEventArgs(actionCode));

        /// <summary>Replaces text[start, end) with source after the filters; returns the length put in.</summary>
        protected int Replace(int start, int end, string source)
        {
            foreach (var filter in filters) source = filter.Filter(source, 0, source.Length, text, start, end) ?? source;
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(text, start, end - start, source.Length));
            text = text.Substring(0, start) + source + text.Substring(end);
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
            return source.Length;
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(ImeAction actionId) { ActionId = actionId; }
            public ImeAction ActionId { get; }
        }
    }
}
