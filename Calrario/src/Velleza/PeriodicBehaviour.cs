using System;

namespace Velleza
{
	/// <summary>
	/// Runs its callback on the game thread at its sprite's first update, then every interval while
	/// the sprite is updated.
	/// </summary>
	public class PeriodicBehaviour
	{
		readonly Action _callback;
		readonly float _interval;
		float _elapsed;

		public PeriodicBehaviour(Action callback, float intervalMs) {
			_callback = callback;
			_interval = _elapsed = intervalMs;
		}

		internal void Update(float time) {
			_elapsed += time;
			if (_elapsed < _interval) return;
			_elapsed = 0;
			_callback();
		}
	}
}
