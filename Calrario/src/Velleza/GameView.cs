using System.Threading;
using Android.Content;
using Android.Views;

namespace Velleza {
	/// <summary>
	/// The GL view the game draws in. Its thread is the game thread: it runs the frame loop, and
	/// each frame first runs what Threading.RunOnGameThread queued, then the game, then the stage.
	/// While the platform is paused no frames run.
	/// </summary>
	public class GameView : View {
		private const int FrameMillis = 16;

		/// <summary>True once the game thread runs frames.</summary>
		public static bool GameInitialized { get; private set; }

		// The process has one game thread; a later view (of a new activity) takes over its frames.
		static GameView current;
		bool started;

		public GameView(Context context) : base(context) {
			if (Interlocked.Exchange(ref current, this) == null)
				new Thread(Loop) { Name = "GameThread", IsBackground = true }.Start();
		}

		static void Loop() {
			GameInitialized = true;
			while (true) {
				if (!Platform.Paused) current.DrawFrame();
				Thread.Sleep(FrameMillis);
			}
		}

		/// <summary>One frame, on the game thread; the view's first one starts the game.</summary>
		protected virtual void DrawFrame() {
			Threading.ProcessGameThreadMethods();
			Game game = GameActivity.Game;
			if (!started) {
				started = true;
				game?.Start();
			}
			game?.Update();
			Stage2D.I.Update();
		}

		public override bool OnTouchEvent(MotionEvent e) {
			if (e.ActionMasked != MotionEventActions.Down) return true;
			TouchListener.PointerDown();
			float x = e.GetX(), y = e.GetY();
			Threading.RunOnGameThread(() => Stage2D.I.PointerDown(x, y));
			return true;
		}
	}
}
