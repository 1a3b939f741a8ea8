namespace Velleza {
	/// <summary>What the soft keyboard's return key says and does; Continue cancels.</summary>
	public enum ReturnKeyType {
		Done,
		Next,
		Continue,
		Send,
		Search
	}
}
