/*
 * Opens TextField and InputField by tapping the game view and checks three things: the keyboard
 * dialog they open, the text they show while typing, and the callback sequence on each close. Show
 * wires every callback into a log and makes the scene current. The field's OnPointerDown being set
 * is taken as the sign that the field can be tapped again.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Velleza;
using Xunit;

namespace Tests.Core {
	[Collection("Core")]
	public class TextTests {
		const uint White = 0xFFFFFFFF, Red = 0xFFFF0000, Green = 0xFF00FF00;
		static EditText Edit => (EditText)Window.Front.CurrentFocus;
		static Button OkButton => (Button)((ViewGroup)((ViewGroup)Window.Front.DecorView).GetChildAt(0)).GetChildAt(1);

		static List<string> Show(TextField field, Sprite2D root) {
			var log = new List<string>();
			field.OnChange = s => log.Add("change:" + field.Text);
			field.OnSuccess = s => log.Add("ok");
			field.OnInvalidLength = s => log.Add("invalid");
			field.OnCancel = s => log.Add("cancel");
			field.OnEnd = s => log.Add("end");
			// Reading Activity makes sure the activity exists before the scene is shown.
			_ = CoreDevice.Activity;
			var scene = new Scene2D();
			scene.AddChild(root);
			Scene2D.currentScene = scene;
			Assert.True(CoreDevice.Until(() => field.OnPointerDown != null));
			return log;
		}

		static void Tap(float x, float y) =>
			CoreDevice.OnUi(() => CoreDevice.Activity.GameView.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, x, y, 0)));

		/// <summary>
		/// Waits for the dialog window to appear, since the tap reaches the field through the UI
		/// dispatch.
		/// </summary>
		static void Open(float x, float y) {
			Tap(x, y);
			Assert.True(CoreDevice.Until(() => Window.Front != null));
		}

		[Fact]
		public void TextFieldOpensTheKeyboardWithItsSettingsAndReportsEachClose() {
			// InputType 1 opens a number keyboard, and MaxLength 4 lets only the "i" of "ie!" fit
			// after "ann".
			var field = new TextField { X = 100, Y = 100, Width = 80, Height = 30, Text = "ann", MinLength = 2, MaxLength = 4, InputType = 1 };
			var log = Show(field, field);
			Open(110, 110);
			CoreDevice.OnUi(() => {
				Assert.True(Edit.InputType.HasFlag(InputTypes.ClassNumber));
				Edit.Type("ie!");
				OkButton.PerformClick();
			});
			// Each open first reports the current text, and success then logs "ok" and "end".
			Assert.True(CoreDevice.Until(() => log.Count == 4));
			Open(110, 110);
			// "a" is below MinLength 2, so Done reports "invalid" instead of "ok", yet the field
			// keeps "a".
			CoreDevice.OnUi(() => { Edit.Text = "a"; Edit.OnEditorAction(ImeAction.Done); });
			Assert.True(CoreDevice.Until(() => log.Count == 8));
			Open(110, 110);
			CoreDevice.OnUi(Keyboard._Dismiss);
			Assert.True(CoreDevice.Until(() => log.Count == 11));
			Scene2D.currentScene = null;
			// The keyboard's MaxLength is restored to 0 once the field closes.
			Assert.Equal(new[] { "change:ann", "change:anni", "ok", "end", "change:anni", "change:a", "invalid", "end", "change:a", "cancel", "end" }, log);
			Assert.Equal(0, Keyboard.MaxLength);
		}

		[Fact]
		public void InputFieldMirrorsTypingWithACaretLiftsItsPanelAndTakesTapsOnlyWhenClosed() {
			// MinLength 8 keeps the colour red while fewer than eight characters are typed.
			var field = new InputField { X = 100, Y = 100, Width = 50, Height = 30, Size = 20, MinLength = 8, InvalidColor = Red, CaretColor = Green };
			var panel = new Group2D { KeyboardSensitive = true };
			panel.AddChild(field);
			var log = Show(field, panel);
			Open(110, 110);
			CoreDevice.OnUi(() => Edit.Type("ab"));
			Assert.Equal(("ab", Red), (field.Text, field.Color));
			CoreDevice.OnUi(() => Edit.Type("cde"));
			Assert.Equal("abcde", field.Text);
			CoreDevice.OnUi(() => Edit.Type("fg"));
			// Once seven characters are typed, the field shows only the last five while RealText
			// holds all of them.
			Assert.Equal(("cdefg", "abcdefg"), (field.Text, field.RealText));
			// The keyboard-sensitive panel is lifted to Y 380 while the keyboard is open.
			Assert.True(CoreDevice.Until(() => panel.Y == 380));
			List<(float, float, float, float, uint)> caret = null;
			Threading.RunOnGameThread(() => {
				Render2D.Clear();
				// Forty draws produce twenty caret rectangles, so the caret is drawn on half of
				// them. Each is 2 wide, as tall as Size 20, and in CaretColor.
				for (int i = 0; i < 40; i++) field.Draw();
				caret = Render2D.Rects.ToList();
			});
			Assert.True(CoreDevice.Until(() => caret != null));
			Assert.Equal(Enumerable.Repeat((52f, 5f, 2f, 20f, Green), 20), caret);
			// The tap lands on the lifted field, but while the dialog is open it cancels instead
			// of reopening. Closing resets the panel to 0 and the colour to white.
			Tap(110, 490);
			Assert.True(CoreDevice.Until(() => log.Contains("cancel")));
			CoreDevice.Settle();
			Assert.Null(Window.Front);
			Assert.Equal((0f, White), (panel.Y, field.Color));
			Assert.True(CoreDevice.Until(() => field.OnPointerDown != null));
			Open(110, 110);
			CoreDevice.OnUi(Keyboard._Dismiss);
			Assert.True(CoreDevice.Until(() => log.Count(e => e == "cancel") == 2));
			Scene2D.currentScene = null;
		}

		[Fact]
		public void InputFieldFormatsNumbersAndANumberPadIsNeverCancelled() {
			// With NumberFormat, an empty number is reported as "0" and "12345" is shown as
			// "12,345".
			var field = new InputField { X = 100, Y = 100, Width = 100, Height = 30, MinLength = 3, InputType = 1, NumberFormat = true, InvalidColor = Red };
			var log = Show(field, field);
			Open(110, 110);
			CoreDevice.OnUi(() => Edit.Type("12"));
			Assert.Equal(("12", Red), (field.Text, field.Color));
			// On a number pad, dismissing counts as success, so the log ends with "ok" rather than
			// "cancel".
			CoreDevice.OnUi(() => { Edit.Type("345"); Keyboard._Dismiss(); });
			Assert.True(CoreDevice.Until(() => log.Contains("ok")));
			Scene2D.currentScene = null;
			Assert.Equal(("12,345", White), (field.Text, field.Color));
			Assert.Equal(new[] { "change:0", "change:12", "change:12,345", "ok" }, log);
		}

		[Fact]
		public void InputFieldChecksAndReopensWithItsWholeText() {
			var field = new InputField { X = 100, Y = 100, Width = 50, Height = 30, MinLength = 6 };
			var log = Show(field, field);
			Open(110, 110);
			// Eight characters pass MinLength 6, while the 50-wide field shows only "defgh".
			CoreDevice.OnUi(() => { Edit.Type("abcdefgh"); Edit.OnEditorAction(ImeAction.Done); });
			Assert.True(CoreDevice.Until(() => field.OnPointerDown != null));
			Open(110, 110);
			// Reopening fills the editor with the whole text, not the shortened display.
			CoreDevice.OnUi(() => { Assert.Equal("abcdefgh", Edit.Text); Keyboard._Dismiss(); });
			Assert.True(CoreDevice.Until(() => log.Contains("cancel")));
			Scene2D.currentScene = null;
			Assert.Equal(new[] { "change:", "change:defgh", "ok", "change:defgh", "cancel" }, log);
		}
	}
}
