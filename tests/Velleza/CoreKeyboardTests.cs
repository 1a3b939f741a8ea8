/*
 * Exercises the static Keyboard dialog through the front window's EditText and its OK button. It
 * checks that settings reach the view, that typing is reported, and that every Show ends in
 * exactly one completion saying whether it was cancelled. Keyboard state is static, so values
 * changed here are reset for later tests.
 */
using System;
using System.Collections.Generic;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Velleza;
using Xunit;

namespace Tests.Core {
	[Collection("Core")]
	public class CoreKeyboardTests {
		static EditText Edit => (EditText)Window.Front.CurrentFocus;
		/// <summary>
		/// The OK button is the second child of the first child of the dialog's decor view.
		/// </summary>
		static Button OkButton => (Button)((ViewGroup)((ViewGroup)Window.Front.DecorView).GetChildAt(0)).GetChildAt(1);

		[Fact]
		public void ShowTypesReportsHeightAndCompletesWithTheButton() {
			var a = CoreDevice.Activity;
			Keyboard.Text = ""; Keyboard.PlaceHolder = "nick"; Keyboard.ButtonText = "Go"; Keyboard.MaxLength = 5;
			Keyboard.Type = KeyboardType.NumberPad; Keyboard.ReturnKeyType = ReturnKeyType.Send;
			var changes = new List<string>();
			int done = 0, height = 0;
			// Show takes the completion, a per-change callback, a flag and a height callback; the
			// change list starts with the initial empty text.
			Keyboard.Show(() => done++, changes.Add, true, h => height = h);
			CoreDevice.OnUi(() => {
				Assert.Equal("nick", Edit.Hint);
				Assert.Equal("Go", OkButton.Text);
				Assert.True(Edit.InputType.HasFlag(InputTypes.ClassNumber));
				Assert.Equal(ImeAction.Send, Edit.ImeOptions & ImeAction.ImeMaskAction);
				Edit.Type("1");
				Assert.False(Keyboard.VoiceSpeechUsed);
				// MaxLength 5 trims "1" plus "234567" to "12345", and the test expects
				// VoiceSpeechUsed to be set only after this multi-character insert.
				Edit.Type("234567");
				OkButton.PerformClick();
			});
			Assert.True(CoreDevice.Until(() => done == 1));
			Assert.Equal(380, height);
			Assert.Equal(new[] { "", "1", "12345" }, changes);
			Assert.True(Keyboard.VoiceSpeechUsed);
			Assert.False(Keyboard.Canceled);
			Assert.Equal("12345", Keyboard.Text);
			// Reset because Keyboard settings persist into the next test.
			Keyboard.MaxLength = 0;
			Keyboard.Type = KeyboardType.Normal;
		}

		[Fact]
		public void EachShowCompletesOnceAndCancelsKeepText() {
			var a = CoreDevice.Activity;
			Keyboard.Text = "kept"; Keyboard.ReturnKeyType = ReturnKeyType.Done; Keyboard.Type = KeyboardType.Normal;
			var seen = new List<string>();
			Action record(string name) => () => seen.Add(name + (Keyboard.Canceled ? ":cancel:" : ":ok:") + Keyboard.Text);
			// The second Show replaces the first, whose completion never runs, so no "replaced"
			// entry appears.
			Keyboard.Show(record("replaced"));
			Keyboard.Show(record("button"));
			CoreDevice.Settle();
			CoreDevice.OnUi(() => { Assert.True(Edit.InputType.HasFlag(InputTypes.ClassText)); Edit.Type("!"); OkButton.PerformClick(); });
			Assert.True(CoreDevice.Until(() => seen.Count == 1));
			Keyboard.ReturnKeyType = ReturnKeyType.Continue;
			Keyboard.Show(record("continue"));
			// With return key Continue the editor action completes as a cancel, and the typed "?"
			// is dropped, so Text stays "kept!".
			CoreDevice.OnUi(() => { Edit.Type("?"); Edit.OnEditorAction(Edit.ImeOptions & ImeAction.ImeMaskAction); });
			Assert.True(CoreDevice.Until(() => seen.Count == 2));
			Keyboard.ReturnKeyType = ReturnKeyType.Done;
			Keyboard.Show(record("touch"));
			// A touch on the game view while the dialog is open cancels it.
			CoreDevice.OnUi(() => a.GameView.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 5, 5, 0)));
			Assert.True(CoreDevice.Until(() => seen.Count == 3));
			Keyboard.Show(record("dismiss"));
			CoreDevice.OnUi(Keyboard._Dismiss);
			Assert.True(CoreDevice.Until(() => seen.Count == 4));
			Keyboard.Show(record("done"));
			CoreDevice.OnUi(() => Edit.OnEditorAction(ImeAction.Done));
			Assert.True(CoreDevice.Until(() => seen.Count == 5));
			CoreDevice.Settle();
			Assert.Equal(new[] { "button:ok:kept!", "continue:cancel:kept!", "touch:cancel:kept!", "dismiss:cancel:kept!", "done:ok:kept!" }, seen);
			Assert.False(Keyboard.Canceled);
		}
	}
}
