using Android.Widget;

namespace Velleza {
	/// <summary>
	/// The soft keyboard dialog's text field. Each time the shown dialog's window is laid out over
	/// the keyboard, it reports that height to Keyboard.OnKeyboardShow on the game thread.
	/// </summary>
	public class KeyboardEditText : EditText {
		internal KeyboardEditText(KeyboardDialog dialog) : base(dialog.Context) {
			dialog.Window.DecorView.LayoutChange += (sender, e) => {
				int height = e.Bottom - e.Top;
				Threading.RunOnGameThread(() => {
					if (Keyboard.OnKeyboardShow != null) Keyboard.OnKeyboardShow(height);
				});
			};
		}
	}
}
