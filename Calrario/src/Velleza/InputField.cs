/*
 * Turns a text field into a tap-to-edit input backed by the platform keyboard. A tap opens the
 * keyboard. Each keyboard change updates RealText, the visible tail of it that fits DesiredWidth,
 * the caret, and the color that marks invalid input. On close the result is reported as cancel,
 * invalid length or success. The nearest keyboard-sensitive ancestor, moved to stay above the
 * keyboard, is then put back. While the keyboard is open the pointer handler is detached, so
 * further taps do not reopen it until shortly after it closes.
 */
using System;

namespace Velleza
{
    public class InputField : TextField
    {
        const int _caretMarginX = 2;
        int _lastLength = 0;
        
        bool _isFieldActive = false;
        float _caretX = 0;
        float _caretY = 0;
        int _caretTimer = 0;
        int _caretLocation = 0;
        /// <summary>
        /// Full entered text; Text may hold only the tail of it that fits the width.
        /// </summary>
        public string RealText { get; internal set; }
        /// <summary>
        /// Last keyboard height applied by any input field; reset whenever one opens.
        /// </summary>
        public static int lastHeight { get; internal set; }

        /// <summary>
        /// These bounds are checked only for NumberPad input; 0 turns a bound off.
        /// </summary>
        public int MaxNumber = 0;
        public int MinNumber = 0;
        /// <summary>
        /// Width the visible text is clipped to.
        /// </summary>
        public float DesiredWidth = 0;
        public bool NumberFormat = false;
        float _initialWidth = 0;
        public bool AutoClear = false;
        /// <summary>
        /// Color shown while the entered text fails the length or number bounds.
        /// </summary>
        public uint InvalidColor = 0;
        bool _onEnter = false;

        public override void Init()
        {
            base.Init();
            // Centers the caret vertically, e.g. Height 40 and Size 20 put the caret top at 10.
            _caretY = Height * 0.5f - Size * 0.5f;
            if (Width != 0)
                _initialWidth = DesiredWidth = Width;
        }

        uint _originalColor;
        float _originalY;

        public override void PointerDownHandler(Sprite2D sprite)
        {
            if (sprite is TextField)
                CreateHiddenInputField();
        }

        void CreateHiddenInputField()
        {
            lastHeight = 0;
            // Saved so the invalid-input color can be undone when the keyboard closes.
            _originalColor = Color;
            if (AutoClear)
                Text = RealText = "";
            // The whole text stays while the field still shows its tail; a text set since replaces it.
            if (RealText == null || !RealText.EndsWith(Text, StringComparison.Ordinal))
                RealText = Text;
            SetVisibleText(RealText);
            SetCaretPosition(Text);
            Stage2D.I.InvokeLater(() =>
            {
                Keyboard.Text = RealText;
                // Formatted numbers carry group commas, which are removed here so the keyboard
                // receives plain digits.
                if (NumberFormat)
                    Keyboard.Text = RealText.Replace(",", "");
                Keyboard.Type = (KeyboardType)InputType;
                Keyboard.MaxLength = MaxLength;
                Keyboard.MinLength = MinLength;
                Sprite2D sprite = this;
                // Walks up from this field to the first KeyboardSensitive sprite; that sprite is
                // the one shifted for the keyboard, and its Y is saved so it can be restored
                // later.
                while (sprite != null)
                {
                    if (sprite.KeyboardSensitive)
                        break;
                    sprite = sprite.Parent;
                }
                if (sprite != null)
                    _originalY = sprite.Y;
                Keyboard.Show(() =>
                {
                    Width  = _initialWidth;
                    // Only one of OnCancel, OnInvalidLength or OnSuccess fires. A canceled
                    // NumberPad entry is not treated as a cancel and falls through to the length
                    // checks, where 0 turns each limit off.
                    if (Keyboard.Canceled && InputType != (int)KeyboardType.NumberPad)
                    {
                        if (OnCancel != null)
                            OnCancel(this);
                    }
                    else if (MinLength != 0 && RealText.Length < MinLength)
                    {
                        if (OnInvalidLength != null)
                            OnInvalidLength(this);
                    }
                    else if (MaxLength != 0 && RealText.Length > MaxLength)
                    {
                        if (OnInvalidLength != null)
                            OnInvalidLength(this);
                    }
                    else
                    {
                        if (OnSuccess != null)
                            OnSuccess(this);
                    }
                    _isFieldActive = false;
                    if (sprite != null)
                    {
                        sprite.Y = _originalY;
                    }
                    Color = _originalColor;
                    // Reattaching only after a delay of 100 means a pointer event arriving right
                    // after close does not reopen the keyboard.
                    Timer.delay(()=> {
                        OnPointerDown += PointerDownHandler;
					},100);
					// Clears the limits set on the shared Keyboard so its next user starts without
					// them.
					Keyboard.MaxLength = Keyboard.MinLength = 0;
                }, (txt) => {
                    if (InputType == (int)KeyboardType.NumberPad)
                    {
                        // Example with MinNumber 10 and MaxNumber 500: typing 5 shows
                        // InvalidColor, 50 shows the original color, and 900 shows InvalidColor
                        // again.
                        double number = txt.ToDouble();
                        Color = ((MinLength != 0 && txt.Length < MinLength) 
                            || (MinNumber != 0 && number < MinNumber)
                            || (MaxNumber != 0 && number > MaxNumber)) 
                            ? InvalidColor : _originalColor;
                        // With NumberFormat, typing 1234.5 shows and stores 1,234.5 in English and
                        // 1.234,5 otherwise.
                        if (NumberFormat)
                            txt = Velleza.Util.Format.numberFormat(number, 2, false, true);
                    }
                    else
                    {
                        Color = (MinLength != 0 && txt.Length < MinLength) ? InvalidColor : _originalColor;
                    }
                    RealText = txt;
                    SetVisibleText(txt);
                    SetCaretPosition(Text);
                    if (OnChange != null)
                        OnChange(this);
                },false, (height) => {
                    // Acts only on a changed height while this field is open; the sprite goes back
                    // to its saved Y first, so a new shift is not stacked on an earlier one.
                    if (sprite != null && lastHeight != height && _isFieldActive)
                    {
                        lastHeight = height;
                        if (sprite.Y != _originalY)
                            sprite.Y = _originalY;
                        // The new Y is the keyboard height converted into the sprite's own
                        // coordinates.
                        float newY = sprite.GlobalToLocal(0, lastHeight).y;
                        sprite.Y = newY;
                    }
                });
            });
            // Set right away, before the deferred keyboard setup runs, so the caret starts
            // blinking and height changes are accepted.
            _isFieldActive = true;
			// Detached until the keyboard closes so a second tap cannot open another keyboard
			// session.
			OnPointerDown -= PointerDownHandler;
        }

        public override void Draw()
        {
            base.Draw();
            if (_isFieldActive)
            {
                _caretTimer++;
                // Blinks the caret in 20-draw half periods: counts 0 to 19 show it, 20 to 39 hide
                // it.
                if ((_caretTimer / 20) % 2 == 0)
                    Render2D.fillRect(_caretX, _caretY, _caretMarginX, Size, CaretColor);
            }
        }

        void SetVisibleText(string text)
        {
            var len = text.Length;
            float textWidth = Font.measureText(text, 0, len, Kerning);
            // Wider text is cut from the front until the rest fits, so the end being typed stays
            // in view; e.g. if only the last four characters fit, "123456" shows "3456".
            if (textWidth > DesiredWidth)
            {
                int startChar = 0;
                while (Font.measureText(text, startChar, len - startChar, Kerning) > DesiredWidth)
                    startChar++;
                Text = text.Substring(startChar, len - startChar);
            }
            else
                Text = text;
            // With HAlign above 0 the field shrinks to the full text width, capped at
            // DesiredWidth.
            if (HAlign > 0)
                Width = Mathf.Min(DesiredWidth, textWidth);
        }

        void SetCaretPosition(string fieldText)
        {
            var len = fieldText.Length;
            // The caret moves by the change in length since the last call and is then clamped to
            // the text; e.g. caret 3, last length 3 and new length 5 put it at 5.
            var diff = len - _lastLength;
            _caretLocation += diff;
            _lastLength = len;

            if (_caretLocation > len)
                _caretLocation = len;
            else if (_caretLocation < 0)
                _caretLocation = 0;
            // Caret X is the width of the visible text before the caret plus the caret margin.
            _caretX = Font.measureText(Text, 0, _caretLocation, Kerning) + _caretMarginX;
        }
    }
}
