/*
 * A label that opens the shared platform keyboard on pointer down and mirrors each typed text into
 * Text. On close it picks one result callback and then always calls OnEnd.
 */
using System;

namespace Velleza
{
    /// <summary>
    /// Label that opens text input on pointer down; the callbacks report cancel, success, invalid
    /// length and each change.
    /// </summary>
    public class TextField : Label
    {
        /// <summary>
        /// 0 means no limit for both lengths.
        /// </summary>
        public int MaxLength = 0;
        public int MinLength = 0;

        public Action<Sprite2D> OnCancel;
        public Action<Sprite2D> OnSuccess;
        public Action<Sprite2D> OnEnd;
        public Action<Sprite2D> OnInvalidLength;
        public Action<Sprite2D> OnChange;
        public bool AutoFocus = false;
		//  Keyboard type: 0 = normal, 1 = number.
		public int InputType = 0;
		protected string _placeHolder;
		
		public uint CaretColor { get; set; }
        public override void Init()
        {
            base.Init();
            // A delegate to a virtual method binds to the override, so subclasses that replace
            // PointerDownHandler are subscribed here too.
            OnPointerDown += PointerDownHandler;
        }

        public virtual void PointerDownHandler(Sprite2D sprite)
        {
            if (sprite is TextField)
                CreateInputField();
        }

        void CreateInputField()
        {
            Keyboard.Text = Text;
            Keyboard.Type = (KeyboardType)InputType;
            Keyboard.MaxLength = MaxLength;
            Keyboard.MinLength = MinLength;
            Keyboard.Show(() =>
            {
                // Cancel wins over the length checks, and a limit of 0 is skipped: MinLength 3
                // with text "ab" gives OnInvalidLength.
                Action<Sprite2D> result = Keyboard.Canceled ? OnCancel
                    : (MinLength != 0 && Text.Length < MinLength) || (MaxLength != 0 && Text.Length > MaxLength) ? OnInvalidLength
                    : OnSuccess;
                // The keyboard is shared, so its limits are cleared before any callback runs,
                // keeping a later field from inheriting them.
                Keyboard.MaxLength = Keyboard.MinLength = 0;
                if (result != null)
                    result(this);
                if (OnEnd != null)
                    OnEnd(this);
            }, (txt) =>
            {
                // Text holds the latest typed text, which the length checks on close measure.
                Text = txt;
                if (OnChange != null)
                    OnChange(this);
            });
        }
    }
}
