using System;

namespace Velleza {
	/// <summary>The game view's touches, on the UI thread.</summary>
	public static class TouchListener {
		/// <summary>A finger went down on the game view.</summary>
		public static event Action PointerDownEvent;

		internal static void PointerDown() {
			if (PointerDownEvent != null) PointerDownEvent();
		}
	}
}
