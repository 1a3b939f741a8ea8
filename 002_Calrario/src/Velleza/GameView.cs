using System.Threading;
using Android.Content;
using Android.Views;

namespace Velleza {
	/// <summary>
	/// The GL view the game draws in. Its thread is the game thread: it runs the frame loop, and
	/// each frame first runs what Threading.RunOnGameThread queued, then the stage. While the
	/// platform is paused no frames run.
	/// </summary>
	public class GameView : View {
		private const int FrameMillis = 16;

		/// <summary>True once the game thread runs frames.</summary>
		public static bool GameInitialized { get; private set; }

		public GameView(Context context) : base(context) {
			new Thread(Loop) { Name = "GameThread", IsBackground = true }.Start();
		}

		void Loop() {
			GameInitialized = true;
			while (true) {
				if (!Platform.Paused) DrawFrame();
				Thread.Sleep(FrameMillis);
			}
		}

		/// <summary>One frame, on the game thread.</summary>
		protected virtual void DrawFrame() {
			Threading.ProcessGameThreadMethods();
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
