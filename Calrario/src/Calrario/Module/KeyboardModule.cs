/*
 * Configures the shared Keyboard from this module's fields and shows it on a later stage tick,
 * then maps the keyboard's result to callbacks. Start copies the settings into Keyboard; Show's
 * first callback handles cancel or completion with a length check, and its second tracks
 * in-progress text in EditingText. OnStart fires right after Show is called, inside the same
 * deferred action.
 */
using System;
using Velleza;

namespace Calrario.Module
{
    public class KeyboardModule : Group2D
    {
        public string EditingText { get; internal set; }
        
        public KeyboardType Type;
        public ReturnKeyType ReturnKeyType;
        public string Text;
        public string PlaceHolder;

        public string ButtonText = "OK";

        public string LocaleButtonText
        {
            get => _localeButtonText;
            // Stores the key and sets ButtonText to its localized text; the getter returns the
            // key, not the translation.
            set => ButtonText = Locale.getLocalizedText(_localeButtonText = value);
        }

        public string LocalePlaceHolder
        {
            get => _localePlaceHolder;
            set => PlaceHolder = Locale.getLocalizedText(_localePlaceHolder = value);
        }

        public bool Fixed;
        public int MaxLength;

        public int MinLength;
        private string _localeButtonText;
        private string _localePlaceHolder;

        public Action<Sprite2D> OnStart, OnCancel, OnSuccess, OnEnd, OnInvalidLength, OnChange;
        
        public void Start(string text)
        {
            Stage2D.I.InvokeLater(() =>
            {
                Keyboard.Type = Type;
                Keyboard.Text = Text = text;
                Keyboard.ButtonText = ButtonText;
                Keyboard.PlaceHolder = PlaceHolder;
                Keyboard.ReturnKeyType = ReturnKeyType;
                Keyboard.Fixed = Fixed;
                Keyboard.MaxLength = MaxLength;
                Keyboard.MinLength = MinLength;

                Keyboard.Show(() =>
                {
                    if(Keyboard.Canceled)
                        OnCancel?.Invoke(this);
                    else
                    {
                        Text = Keyboard.Text;
                        // Only the minimum is checked here; e.g. MinLength 3 and text "ab" raises
                        // OnInvalidLength instead of OnSuccess.
                        if (Text.Length < MinLength)
                            OnInvalidLength?.Invoke(this);
                        else
                            OnSuccess?.Invoke(this);
                    }

                    // Resets the shared Keyboard length limits to 0 after either outcome, before
                    // OnEnd.
                    Keyboard.MaxLength = Keyboard.MinLength = 0;
                    OnEnd?.Invoke(this);
                }, txt =>
                {
                    EditingText = txt;
                    OnChange?.Invoke(this);
                }, true, null);
                
                EditingText = Text;
                OnStart?.Invoke(this);
            });
        }
    }
}
