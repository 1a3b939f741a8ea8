namespace Velleza {
	/// <summary>
	/// The soft keyboard's layout. NumberPad and Numeric are one value: an InputField with input
	/// type 1 gets the number keyboard.
	/// </summary>
	public enum KeyboardType {
		Normal = 0,
		NumberPad = 1,
		Numeric = NumberPad,
		Email = 2,
		Url = 3
	}
}
