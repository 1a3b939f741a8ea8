/*
 * Drives the leaderboard and league modules on a live scene against a server started for each
 * test, checking what their bindings hold and which callbacks fire, and in what order. Every
 * module goes through Open, which keeps a weak reference to it before placing it alone in the
 * current scene with RewardTests.Open. Dispose then clears the scene and pumps the game thread,
 * collecting until every recorded module is gone, so no module outlives its test. Callbacks are
 * recorded by RewardTests.Log, whose Wait pumps the game until a name has been seen often enough.
 * Bindings such as LeagueModule.MyGroup and MyGroupList are static and shared by all league
 * modules, so they are read from the class, not from the instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Calrario;
using Calrario.Model;
using Calrario.Module;
using Velleza;
using Xunit;
using static Tests.Calrario.RewardTests;

namespace Tests.Calrario
{
	/// <summary>
	/// Disposable so that xUnit calls Dispose after each test, which holds the next test back until
	/// this one's modules have been collected.
	/// </summary>
	public class RewardRankingTests : IDisposable
	{
		/// <summary>
		/// Runs before each test: it starts the game, then forces a collection so that unreferenced
		/// modules from earlier tests stop listening before this test opens its own.
		/// </summary>
		public RewardRankingTests() {
			Game.Start();
			// Modules of earlier tests still listen on their tags until collected.
			GC.Collect();
			// A collection only queues finalizers, and waiting lets them finish before the test
			// goes on.
			GC.WaitForPendingFinalizers();
		}

		public void Dispose() {
			// Clearing the scene on the game thread drops the scene's reference to the opened
			// modules, so only their weak references remain here.
			Game.On(() => Scene2D.currentScene = null);
			// Resets the script args, so that a later module's init does not read an open type set
			// by an earlier test.
			Script.Args = new object[0];
			// A module left alive would hear a later test's game end and fetch the league for that
			// test's player; one whose fetch is still on its way lives until it lands.
			Game.Pump(() => {
				// The collection runs inside the predicate, so it repeats on every poll and still
				// catches a module that is released only when its fetch lands.
				GC.Collect();
				GC.WaitForPendingFinalizers();
				// Pump returns only when no recorded module is still alive.
				return opened.All(m => !m.IsAlive);
			});
		}

		/// <summary>
		/// Weak references to every module this test opened. Only Dispose reads them, and being
		/// weak they never keep a module alive themselves.
		/// </summary>
		readonly List<WeakReference> opened = new List<WeakReference>();

		/// <summary>
		/// Records the module before opening it, so that Dispose waits for it even if the test
		/// fails right after opening.
		/// </summary>
		T Open<T>(T module) where T : Sprite2D {
			opened.Add(new WeakReference(module));
			return RewardTests.Open(module);
		}

		/// <summary>
		/// A leaderboard with a row layout and a container, whose callbacks are logged as 'loaded',
		/// 'error' and 'tab' so that tests can wait for them and count them.
		/// </summary>
		LeaderBoardModule Board(Log log) {
			return Open(new LeaderBoardModule {
				Xml = "row.xml", Container = new Sprite2D(), OnLoaded = log.On("loaded"), OnError = log.On("error"), OnTabChange = log.On("tab")
			});
		}

		[Fact]
		public void LeaderBoardRefusesTabsUntilLoadedThenShowsPodiumAndRestAndReportsTabs() {
			using (var server = Game.Server()) {
				Game.Login("device-1");
				// Points the API at a path under 'none/' on this server, so the leaderboard fetch
				// ends in OnError instead of OnLoaded.
				ServerConfig.ApiUrl = server.ApiUrl + "none/";
				var log = new Log();
				var board = Board(log);
				log.Wait("error");
				// A tab change before loading is refused: it raises a second error and ActiveTab
				// stays 0.
				Game.On(() => board.SetTab(1));
				Assert.Equal(2, log.Count("error"));
				Assert.Equal(0, board.ActiveTab.Value);
			}
			using (var server = Game.Server()) {
				Game.Login("device-1");
				// Records one game of 900 for this player, which becomes the only row of tab 1
				// below.
				server.GamePlayed(GlobalModel.myId, 900);
				// The open type travels in the script args, and Menu is the source that shows up
				// later in the logged click line.
				Script.Args = new object[] { (int)LeaderBoardOpenType.Menu };
				var log = new Log();
				var board = Board(log);
				log.Wait("loaded");
				// OnLoaded comes just before the first tab is drawn.
				Game.Pump(() => board.Podium.Value != null);
				// The first three rows form the podium, in the order the server ranks them, and
				// the list below starts at rank 4.
				Assert.Equal(new[] { "Cem 40000", "Ayla 12500", "Ece 3000" }, ((List<LeaderBoardRow>)board.Podium.Value).Select(r => r.Nick + " " + r.Money));
				Assert.Equal(new[] { 4, 5 }, ((List<LeaderBoardRow>)board.ListBinding.Value).Select(r => r.RankId));
				// Console output is redirected around SetTab because the click is reported as a
				// line written there, and the finally block restores the writer even if SetTab
				// throws.
				var console = Console.Out;
				var output = new StringWriter();
				Console.SetOut(output);
				try {
					Game.On(() => board.SetTab(1));
				} finally {
					Console.SetOut(console);
				}
				// The last callback recorded is the tab change, raised by SetTab.
				Assert.Equal("tab", log.ToString().Split(' ').Last());
				Assert.Equal(1, board.ActiveTab.Value);
				// Tab 1 holds only the 900 game, so it fills a single podium slot and leaves the
				// list empty.
				Assert.Equal(900, ((List<LeaderBoardRow>)board.Podium.Value).Single().Money);
				Assert.Empty((List<LeaderBoardRow>)board.ListBinding.Value);
				Assert.Contains("leaderboard_click source=Menu tab=Daily", output.ToString());
			}
		}

		[Fact]
		public void LeagueShowsGroupRankScoreAndTheirChangesAndTheInfoPages() {
			using (var server = Game.Server()) {
				Game.Login("device-1");
				var log = new Log();
				var league = Open(new LeagueModule { OnFirstFetch = log.On("first"), OnRankChanged = log.On("rank"), OnError = log.On("error") });
				log.Wait("first");
				Assert.Equal(new long[] { 3, 1, 2 }, ((List<GroupInfoModel>)LeagueModule.MyGroupList.Value).Select(g => g.Id));
				Assert.Equal(2, league.MyRank.Value);
				Assert.Equal(1200L, league.MyScore.Value);
				Assert.Equal("III", ((MyLeagueInfoModel)LeagueModule.MyGroup.Value).Division);
				// Remaining is a float that changes as time passes, so the game is pumped until it
				// falls inside this ten-second window.
				Game.Pump(() => league.Remaining.Value is float left && left > 604860 && left <= 604870);

				// A game of 400 lifts this player from rank 2 to rank 1: OldRank keeps the 2, and
				// each group entry reports its own rank change.
				server.GamePlayed(GlobalModel.myId, 400);
				log.Wait("rank");
				Assert.Equal(1, league.MyRank.Value);
				Assert.Equal(2, league.OldRank.Value);
				Assert.Equal(new[] { 2, 0, 1 }, ((List<GroupInfoModel>)LeagueModule.MyGroupList.Value).Select(g => g.RankChange));

				var info = Open(new LeagueInfoModule {
					LeagueXml = "league.xml", LeagueContainer = new Sprite2D(), DivisionXml = "division.xml", DivisionContainer = new Sprite2D(),
					TestXml = "sample.xml", TestContainer = new Sprite2D(), ContainerYuksel = new Sprite2D()
				});
				// LeagueCount arrives asynchronously, so the other info bindings are checked only
				// after it reads 2.
				Game.Pump(() => 2.Equals(LeagueInfoModule.LeagueCount.Value));
				Assert.Equal(new object[] { "III", "II", "I" }, (List<object>)LeagueInfoModule.DivisionListBinding.Value);
				Assert.Equal(14, info.MockPlayerCount.Value);
				Assert.Equal(0, log.Count("error"));

				// Another player, with no league stored, logs in while this player's changed group is on its way.
				server.GamePlayed(3, 100);
				System.Threading.Tasks.Task<LeagueModel> late = null;
				// Starting the update and switching myId in the same game-thread step makes the
				// answer land after the logged-in player has changed.
				Game.On(() => { late = LeagueModel.UpdateLeague(true); GlobalModel.myId = 99; });
				// Game.Await blocks until the update task completes and returns the LeagueModel it
				// produced.
				Assert.Equal(3, Game.Await(late).List.Count);
				Assert.Equal("", ((MyLeagueInfoModel)LeagueModule.MyGroup.Value).NextDivision);
			}
		}

		[Fact]
		public void LeagueThatEndsFinishesThenRestartsWithTheLastRank() {
			// The seed's league entry gets 'ends' and 'restart' set to 1 before the server starts.
			using (Server(seed => { seed.ToDynamic("league")["ends"] = 1; seed.ToDynamic("league")["restart"] = 1; })) {
				Game.Login("device-3");
				var log = new Log();
				var league = Open(new LeagueModule { SelfUpdate = true, OnFirstFetch = log.On("first"), OnLeagueFinish = log.On("finish"), OnLeagueChanged = log.On("changed") });
				log.Wait("first");
				// More than a second passes before the forced fetch, and that fetch reports the
				// finish with Remaining at 0.
				Thread.Sleep(1100);
				Game.On(() => league.FetchGroup(false, true));
				log.Wait("finish");
				Assert.Equal(0, league.Remaining.Value);
				Thread.Sleep(1000);
				// What the module polls while the league restarts.
				Game.On(() => league.FetchGroup(false, true, true));
				log.Wait("changed");
				Assert.Equal(1, league.PrevRank.Value);
				Assert.Equal("III", ((MyLeagueInfoModel)league.PrevLeagueInfo.Value).Division);
				Assert.Equal("II", ((MyLeagueInfoModel)LeagueModule.MyGroup.Value).Division);
				// Each callback fires exactly once, in this order, and OnFirstFetch is not raised
				// again by the restart.
				Assert.Equal("first finish changed", log.ToString());
			}
		}

		[Fact]
		public void LeagueWelcomesWhoPlayedEnoughAndPromotesAtTheInstantScore() {
			using (var server = Game.Server()) {
				Game.Login("device-4");
				var log = new Log();
				// A player with no games yet is reported not eligible, and MyRemainingPlayCount
				// gives the games still needed, 2 here.
				var league = Open(new LeagueModule { OnNotEligible = log.On("noteligible"), OnWelcomeLeague = log.On("welcome"), OnInstantPromote = log.On("instant") });
				log.Wait("noteligible");
				Assert.Equal(2, league.MyRemainingPlayCount.Value);
				server.GamePlayed(GlobalModel.myId, 0);
				// A count of 2 waits for the second noteligible callback, which is raised after
				// the first game.
				log.Wait("noteligible", 2);
				Assert.Equal(1, league.MyRemainingPlayCount.Value);
				server.GamePlayed(GlobalModel.myId, 0);
				log.Wait("welcome");
				Assert.Equal(1, league.MyRankChange.Value);
				// A game of 60000 promotes this player at once: MyRankChange rises from 1 to 2 and
				// the division becomes II.
				server.GamePlayed(GlobalModel.myId, 60000);
				log.Wait("instant");
				Assert.Equal(2, league.MyRankChange.Value);
				Assert.Equal("II", ((MyLeagueInfoModel)LeagueModule.MyGroup.Value).Division);
			}
		}
	}
}
