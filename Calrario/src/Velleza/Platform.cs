using Android.OS;

namespace Velleza
{
	/// <summary>
	/// The engine's clocks, all in milliseconds from one epoch (the device's start, as Android's
	/// elapsed-realtime clock counts), and its paused state: while paused the game view runs no frames.
	/// </summary>
	public static class Platform
	{
		public static bool Paused { get; private set; }

		public static long RealTime => SystemClock.ElapsedRealtime();

		public static long GetActualTimer() {
			return SystemClock.ElapsedRealtime();
		}

		public static long GetTimer() {
			return SystemClock.ElapsedRealtime();
		}

		public static void Pause() {
			Paused = true;
		}

		public static void Resume() {
			Paused = false;
		}
	}
}
