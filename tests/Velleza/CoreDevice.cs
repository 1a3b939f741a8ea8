using System;
using System.Diagnostics;
using System.Threading;
using Android.OS;
using Java.Lang;
using Velleza;
using Xunit;

namespace Tests.Core {
	[CollectionDefinition("Core")]
	public class CoreCollection { }

	/// <summary>The stand-in device the Core tests share: one GameActivity, created once.</summary>
	static class CoreDevice {
		public static Bundle CreatedWith;
		public static int ExitCode = -1;

		static readonly Lazy<GameActivity> activity = new Lazy<GameActivity>(() => {
			// HttpRequest and TCPSocket block a pool thread each while they wait, and the loopback
			// servers need pool threads too: a small machine's minimum would starve them for seconds.
			ThreadPool.SetMinThreads(16, 16);
			JavaSystem.Halt = code => ExitCode = code;
			GameActivity.CreateEvent += b => CreatedWith = b;
			var a = new GameActivity();
			Ui(a, () => a.PerformCreate(new Bundle()));
			return a;
		});

		public static GameActivity Activity => activity.Value;

		/// <summary>Runs the action on the UI thread and waits for it.</summary>
		public static void OnUi(Action action) => Ui(Activity, action);

		static void Ui(GameActivity a, Action action) {
			Exception error = null;
			using var done = new ManualResetEventSlim();
			a.RunOnUiThread(() => {
				try { action(); } catch (Exception e) { error = e; }
				done.Set();
			});
			Assert.True(done.Wait(5000), "UI thread stuck");
			if (error != null) throw new Exception("on the UI thread", error);
		}

		public static bool Until(Func<bool> condition) {
			var clock = Stopwatch.StartNew();
			while (!condition()) {
				if (clock.ElapsedMilliseconds > 5000) return false;
				Thread.Sleep(5);
			}
			return true;
		}

		/// <summary>Lets what the UI thread posted run, then one game frame.</summary>
		public static void Settle() {
			OnUi(() => { });
			bool ran = false;
			Threading.RunOnGameThread(() => ran = true);
			Assert.True(Until(() => ran));
		}
	}
}
