using System.Diagnostics;

namespace Velleza
{
	/// <summary>
	/// The engine's clocks, all in milliseconds from one epoch (the process start), and its paused
	/// state: while paused the game view runs no frames.
	/// </summary>
	public static class Platform
	{
		private static readonly Stopwatch clock = Stopwatch.StartNew();

		public static bool Paused { get; private set; }

		public static long RealTime => clock.ElapsedMilliseconds;

		public static long GetActualTimer() {
			return clock.ElapsedMilliseconds;
		}

		public static long GetTimer() {
			return clock.ElapsedMilliseconds;
		}

		public static void Pause() {
			Paused = true;
		}

		public static void Resume() {
			Paused = false;
		}
	}
}
