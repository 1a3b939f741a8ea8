/*
 * Drives the bonus, daily bonus, event, promotion and game info modules against a server built
 * from seed.json, and holds the helpers that the ranking tests also use. Server parses the seed,
 * lets a test edit it, starts a GameServer and points ServerConfig at it. Open makes a module the
 * only child of a new current scene, so the game thread inits it on the next frame and updates it
 * on every frame after. Log keeps callback names under a lock, because the game thread adds them
 * while the test thread counts them. Tests follow one order: log in, open a module, act on the
 * game thread with Game.On, then wait with Game.Pump or Log.Wait before asserting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Calrario;
using Calrario.Model;
using Calrario.Module;
using Calrario.Server;
using Velleza;
using Xunit;

namespace Tests.Calrario
{
	/// <summary>Modules on the stage, run by the game thread, against the stand-in server.</summary>
	public class RewardTests : IDisposable
	{
		/// <summary>
		/// Each test starts the game, and Dispose drops the scene so that its modules stop
		/// receiving frames.
		/// </summary>
		public RewardTests() {
			Game.Start();
		}

		public void Dispose() {
			Scene2D.currentScene = null;
		}

		/// <summary>A server from seed.json as edited.</summary>
		internal static GameServer Server(Action<Dynamic> edit) {
			// The seed is read from the copy beside the test assembly, and edits apply only to the
			// parsed object, so the file on disk never changes.
			var seed = (Dynamic)Json.parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
			edit(seed);
			var server = new GameServer(Json.stringify(seed));
			// The ports are read back after Start, so ServerConfig points the client at whichever
			// ports this server holds.
			server.Start(0, 0);
			ServerConfig.Port = server.TcpPort;
			ServerConfig.ApiUrl = server.ApiUrl;
			return server;
		}

		/// <summary>The module alone in the current scene: the next frame inits it, each frame updates it.</summary>
		internal static T Open<T>(T module) where T : Sprite2D {
			// A new scene each time, so a module opened earlier is no longer in the current scene
			// and no longer updated.
			var scene = new Scene2D();
			scene.AddChild(module);
			Scene2D.currentScene = scene;
			return module;
		}

		/// <summary>The callbacks a module raised, by name, in order.</summary>
		internal class Log
		{
			/// <summary>
			/// Shared by the game thread, which adds names, and the test thread, which reads them;
			/// every access locks this list.
			/// </summary>
			readonly List<string> names = new List<string>();

			public Action<Sprite2D> On(string name) {
				// The sprite that raised the callback is ignored, and only the name is recorded.
				return s => { lock (names) names.Add(name); };
			}

			public int Count(string name) {
				lock (names) return names.Count(n => n == name);
			}

			public void Wait(string name, int count = 1) {
				// Keeps the game running until the name has been seen count times, so with the
				// default of 1 it returns at the first sighting.
				Game.Pump(() => Count(name) >= count);
			}

			public override string ToString() {
				lock (names) return string.Join(" ", names);
			}
		}

		[Fact]
		public void TimedBonusBecomesReadyIsClaimedOnceWaitsAndRefreshes() {
			using (Server(seed => {
				// The first seeded bonus gets a refresh of 2 and its first item a duration of 1,
				// so a whole claim, wait and refresh cycle fits inside one test.
				var hourly = seed.ToList<Dynamic>("bonuses")[0];
				hourly["refresh"] = 2;
				hourly.ToList<Dynamic>("items")[0]["duration"] = 1;
			})) {
				Game.Login("device-1");
				// The module is opened only once the bonus model reports a remaining refresh of at
				// most 2.
				Game.Pump(() => BonusModel.Get("hourly")?.RemainingRefresh <= 2);
				var log = new Log();
				var bonus = Open(new BonusModule {
					BonusId = "hourly", AutoAnimation = true, OnInit = log.On("init"), OnStart = log.On("start"), OnPause = log.On("pause"),
					OnReady = log.On("ready"), OnClaim = log.On("claim"), OnClaimError = log.On("error"),
					OnRefreshing = log.On("refreshing"), OnRefreshed = log.On("refreshed")
				});
				log.Wait("ready");
				Assert.Equal(150L, bonus.AdBonus.Value);
				Assert.Equal(100L, bonus.ClaimedMoney.Value);
				// Two claims in one game-thread step record only one claim, as the full sequence
				// asserted below shows.
				Game.On(() => { bonus.Claim(); bonus.Claim(); });
				log.Wait("pause");
				Assert.Equal(100L, ((BonusClaimInfo)bonus.ClaimInfo.Value).Money);
				// Money after the single claim of 100 has been paid.
				Assert.Equal(12600L, GlobalModel.myMoney);
				// A claim while paused raises ClaimError, then the bonus refreshes, starts again
				// and becomes ready a second time.
				Game.On(() => bonus.Claim());
				log.Wait("error");
				log.Wait("ready", 2);
				Assert.Equal("init start ready claim pause error refreshing refreshed start ready", log.ToString());
				// AutoAnimation queues one named animation for each state callback, but none for
				// refreshing or refreshed, so ten logged callbacks give eight animations.
				Game.Pump(() => bonus.QueuedAnimations.Count == 8);
				Assert.Equal(new[] { "Bonus:Init", "Bonus:Start", "Bonus:Ready", "Bonus:Claim", "Bonus:Pause", "Bonus:ClaimError", "Bonus:Start", "Bonus:Ready" }, bonus.QueuedAnimations);
			}
		}

		[Fact]
		public void PlayBonusesCountSecondsSeatedInAGameAndGamesPlayed() {
			using (var server = Game.Server()) {
				Game.Login("device-2");
				Game.Pump(() => BonusModel.Get("games") != null);
				var log = new Log();
				// The playtime bonus reads this shared table model, and Playing alone does not
				// count, as the unchanged 600 after a second shows.
				var table = GlobalModel.tableModel = new TableModel();
				var time = Open(new BonusModule { BonusId = "playtime" });
				Game.Pump(() => 600.Equals(time.Remaining.Value) && true.Equals(time.IsLobby.Value));
				table.Playing = true;
				Thread.Sleep(1100);
				Assert.Equal(600, time.Remaining.Value);
				// A seat index of 2 marks the player as seated, so the count drops to 599 and
				// IsLobby turns false.
				table.mySeat = 2;
				Game.Pump(() => 599.Equals(time.Remaining.Value) && false.Equals(time.IsLobby.Value));
				// Seat -1 and Playing false put the table back before the games bonus is opened.
				table.mySeat = -1;
				table.Playing = false;

				var games = Open(new BonusModule { BonusId = "games", OnReady = log.On("ready") });
				// The games bonus starts at 2: each GamePlayed lowers Remaining by one, and the
				// second game makes it ready.
				Game.Pump(() => 2.Equals(games.Remaining.Value));
				Assert.Equal(600L, games.AdBonus.Value);
				server.GamePlayed(GlobalModel.myId, 0);
				Game.Pump(() => 1.Equals(games.Remaining.Value));
				server.GamePlayed(GlobalModel.myId, 0);
				log.Wait("ready");
			}
		}

		[Fact]
		public void DailyBonusArrivesAndIsClaimedOncePerDay() {
			using (Game.Server()) {
				var log = new Log();
				// BonusList is static, so it is cleared to keep a bonus from an earlier test out
				// of this one.
				ClaimableBonusModel.BonusList.Clear();
				// The module is opened before login, so it must pick the bonus up when it arrives
				// and raise OnRefresh.
				var daily = Open(new ClaimableBonusModule { Xml = "day.xml", Container = new Sprite2D(), OnRefresh = log.On("refresh") });
				Game.Login("device-1");
				log.Wait("refresh");
				// ClaimableBonus binds the model type itself, so its views read the static members
				// checked below.
				Assert.Equal(typeof(ClaimableBonusModel), daily.ClaimableBonus.Value);
				Assert.Equal(new List<long> { 100, 200, 300, 500, 1000 }, (List<long>)daily.ListBinding.Value);
				Assert.True(ClaimableBonusModel.IsAvailable);
				Game.On(() => daily.Claim());
				Game.Pump(() => 100L.Equals(daily.ClaimBonusBinding.Value));
				Assert.Equal(12600L, GlobalModel.myMoney);
				// After the first claim the next bonus is 200 at index 1, and Remaining is allowed
				// ten units below 86400 because time passes between the claim and this check.
				Assert.Equal(200, ClaimableBonusModel.Bonus);
				Assert.Equal(1, ClaimableBonusModel.BonusIndex);
				Assert.InRange(ClaimableBonusModel.Remaining, 86390, 86400);
				Assert.False(ClaimableBonusModel.IsAvailable);
			}
		}

		[Fact]
		public void EventsAreListedAndAClaimSendsTheEventsId() {
			using (Game.Server()) {
				Game.Login("device-3");
				// Waits until both seeded events are listed and the first one is still unclaimed.
				Game.Pump(() => EventModel.GetEvents().Count == 2 && !EventModel.GetEvents()[0].ToBool("claimed"));
				var events = Open(new EventModule { Xml = "event.xml", Container = new Sprite2D() });
				Game.Pump(() => events.ListBinding != null);
				Assert.Same(EventModel.GetEvents(), events.ListBinding.Value);
				// ClaimEvent is given 1, and afterwards the first listed event is the one expected
				// to read claimed.
				Game.On(() => events.ClaimEvent(1));
				// The list is refilled on the game thread, so it is read there.
				bool claimed = false;
				// The inner Game.On reads the flag on the game thread, and Pump repeats that read
				// until it comes back true.
				Game.Pump(() => { Game.On(() => claimed = EventModel.GetEvents()[0].ToBool("claimed")); return claimed; });
				Assert.Equal(40500L, GlobalModel.myMoney);
			}
		}

		/// <summary>
		/// Exposes the inherited NotificationParams so the test can read what was last shown and
		/// reset it.
		/// </summary>
		class Shown : Notification
		{
			public Dynamic Params => NotificationParams;

			public void Clear() {
				NotificationParams = null;
			}
		}

		[Fact]
		public void PromotionReadyReachesTheModuleAndConsumingShowsIt() {
			using (Game.Server()) {
				var shown = new Shown();
				Notification.Setup(shown);
				var log = new Log();
				var promotion = Open(new PromotionModule { OnReady = log.On("ready") });
				// Two empty game-thread steps let the scene init the module before the login
				// triggers a promotion.
				Game.On(() => { });
				Game.On(() => { });
				UserPreferences.Language = "en";
				Game.Login("device-2");
				log.Wait("ready");
				// Cleared after ready, so the title checked below comes from Consume and not from
				// an earlier notice.
				shown.Clear();
				Game.On(() => promotion.Consume());
				Assert.Equal("Weekend chips", shown.Params["Title"]);
			}
		}

		[Fact]
		public void GameInfoIsBoundForItsViews() {
			// GameInfo binds the GameInfo type, and its static Build field, read by reflection,
			// must equal GameInfo.Build.
			var info = new GameInfoModule().GameInfo.Value as Type;
			Assert.Equal(GameInfo.Build, info.GetField("Build").GetValue(null));
		}
	}
}
