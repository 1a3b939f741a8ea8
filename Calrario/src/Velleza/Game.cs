namespace Velleza {
	/// <summary>
	/// The game that GameActivity holds. On the game thread, the activity asks it whether it takes
	/// the back key.
	/// </summary>
	public class Game {
		/// <summary>True when the game handled back; false lets the activity run Android's default.</summary>
		public virtual bool BackPressed() {
			return false;
		}

		/// <summary>The game's start, on the game thread at the game view's first frame.</summary>
		public virtual void Start() {
		}

		/// <summary>Every frame, on the game thread, before the stage.</summary>
		public virtual void Update() {
		}
	}
}
