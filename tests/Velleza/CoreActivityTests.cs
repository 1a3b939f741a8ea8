/*
 * Runs GameActivity's lifecycle on the CoreDevice activity and checks that each static event fires
 * in order and that the game decides back presses. Events are logged as strings and compared once
 * at the end, after the destroy.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Velleza;
using Xunit;
using Uri = Android.Net.Uri;

namespace Tests.Core {
	[Collection("Core")]
	public class CoreActivityTests {
		/// <summary>
		/// Records how often and on which thread BackPressed is asked; Takes decides whether the
		/// press is consumed.
		/// </summary>
		class BackGame : Game {
			public bool Takes;
			public int Asked;
			public string Thread;
			public override bool BackPressed() {
				Thread = System.Threading.Thread.CurrentThread.Name;
				Asked++;
				return Takes;
			}
		}

		[Fact]
		public void LifecycleDeepLinksResultsAndBack() {
			var a = CoreDevice.Activity;
			Assert.Same(a, GameActivity.I);
			Assert.NotNull(CoreDevice.CreatedWith);
			Assert.Equal("en-US", CultureInfo.DefaultThreadCurrentCulture.Name);
			Assert.Same(a.GameView, ((ViewGroup)a.Window.DecorView).GetChildAt(0));
			var log = new List<string>();
			// Each entry captures Platform.Paused at the moment the event fires, so the pause
			// handler must see true and the resume handler false.
			GameActivity.PauseEvent += () => log.Add("pause:" + Platform.Paused);
			GameActivity.ResumeEvent += () => log.Add("resume:" + Platform.Paused);
			GameActivity.DeepLinkEvent += i => log.Add("link:" + i.Data.Host);
			GameActivity.ActivityResultEvent += (code, result, data) => log.Add("result:" + code + ":" + result);
			GameActivity.BackPressedEvent += () => log.Add("back");
			GameActivity.DestroyEvent += () => log.Add("destroy");
			CoreDevice.OnUi(() => {
				a.PerformPause();
				a.PerformResume();
				// Only the intent whose host is invite raises DeepLinkEvent; the intent without
				// data and the one with host open add nothing to the log.
				a.PerformNewIntent(new Intent());
				a.PerformNewIntent(new Intent("view", Uri.Parse("calrario://open")));
				a.PerformNewIntent(new Intent("view", Uri.Parse("calrario://invite?code=7")));
				a.PerformActivityResult(5, Result.Ok, null);
			});
			var game = new BackGame { Takes = true };
			GameActivity.Game = game;
			// With Takes true the activity stays open, and with Takes false the press finishes it.
			// Both presses log "back", and BackPressed runs on the thread named GameThread.
			CoreDevice.OnUi(a.OnBackPressed);
			Assert.True(CoreDevice.Until(() => game.Asked == 1));
			CoreDevice.Settle();
			Assert.False(a.IsFinishing);
			game.Takes = false;
			CoreDevice.OnUi(a.OnBackPressed);
			Assert.True(CoreDevice.Until(() => a.IsFinishing));
			Assert.Equal("GameThread", game.Thread);
			CoreDevice.OnUi(a.PerformDestroy);
			Assert.Equal(0, CoreDevice.ExitCode);
			Assert.Equal(new[] { "pause:True", "resume:False", "link:invite", "result:5:Ok", "back", "back", "destroy" }, log);
		}
	}
}
