using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.OS;
using Android.Provider;
using Calrario;
using Calrario.Model;
using Calrario.Module;
using Calrario.Screen;
using Velleza;
using Xunit;

namespace Tests.Calrario
{
	public class GameTests
	{
		public GameTests() {
			Game.Start();
		}

		/// <summary>
		/// A friend record named "p" plus its id; rel, online and login decide its place in the
		/// sort.
		/// </summary>
		static Dynamic Friend(int id, int rel, bool online, long login = 0) {
			return new Dynamic { { "id", id }, { "name", "p" + id }, { "rel", rel }, { "online", online }, { "login", login } };
		}

		static Dynamic Seat(int id) {
			return new Dynamic { { "id", id }, { "name", "p" + id }, { "avatar", 1 }, { "faceId", 0 } };
		}

		[Fact]
		public void SocialModelSortsUpdatesAndKeepsLastPlayedAndPublishesEachChange() {
			var friends = new Binding(null, FriendListModule.FriendListTag);
			var blocked = new Binding(null, BlockedFriendListModule.BlockedFriendListTag);
			var played = new Binding(null, LastPlayedListModule.LastPlayedListTag);
			GlobalModel.myId = 1;
			var social = GlobalModel.socialModel = new SocialModel();
			social.refreshFriendList(new List<object> { Friend(2, 1, false, 50), Friend(3, 1, true), Friend(4, 1, false, 10), Friend(5, 0, false) });
			// Entry 5, with rel 0, comes first, then online 3, then offline 4 (login 10) before 2
			// (login 50).
			Assert.Equal(new long[] { 5, 3, 4, 2 }, ((List<FriendModel>)friends.Value).Select(f => f.PlayerId));

			// A partial update merges: loc alone makes 2 online and keeps its nick.
			social.updateChannelProperty("f/2", new Dynamic { { "loc", "lobby-1" } });
			Assert.True(social.findFriendById(2).Online);
			Assert.Equal("p2", social.findFriendById(2).Nick);
			social.updateChannelProperty("f/9", Friend(9, 1, true));
			social.updateChannelProperty("f/3", null);
			// 9 was added and 3 removed by a null, and 2, now online, moves ahead of 4.
			Assert.Equal(new long[] { 5, 2, 9, 4 }, ((List<FriendModel>)friends.Value).Select(f => f.PlayerId));

			social.RefreshBlockedFriendList(new List<object> { Friend(7, 2, false) });
			Assert.Equal(7, ((List<FriendModel>)blocked.Value).Single().PlayerId);

			social.LastPlayedStoreLimit = 2;
			social.addToLastPlayed(new List<object> { Seat(1), Seat(6), Seat(8) }, 0, 0);
			// 6 sat in both games, so its record holds one win and one loss; 8 falls out under the
			// limit of 2, and player 1's own seat is not listed.
			social.addToLastPlayed(new List<object> { Seat(6), Seat(1), Seat(4) }, 1, 0);
			var last = UserPreferences.LastPlayed;
			Assert.Equal(new long[] { 4, 6 }, last.Select(f => f.PlayerId));
			Assert.Equal(new[] { 1, 1 }, new[] { last[1].WinCount, last[1].LostCount });
			// The tag carries the model's own list, not a copy.
			Assert.Same(social.lastPlayed, played.Value);
		}

		class Shown : Notification
		{
			/// <summary>
			/// Exposes the protected parameters of the last notice; null when nothing was shown.
			/// </summary>
			public Dynamic Params => NotificationParams;
		}

		[Fact]
		public void NotificationPicksEachKindOfNotice() {
			var shown = new Shown();
			Notification.Setup(shown);
			UserPreferences.Language = "tr";
			shown.ShowInformation(new Dynamic { { "desc_en", "hi" }, { "desc_tr", "selam" }, { "cls", 1 } });
			// Language "tr" picks desc_tr.
			Assert.Equal("selam", shown.Params["Description"]);
			ProfileModule.Achs = new List<AchievementListModel> { new AchievementListModel { id = 5, name = "Ace" } };
			shown.ShowAchivements(new Dynamic { { "id", 5 }, { "gift", 100 } });
			// The achievement's name is found in ProfileModule.Achs by id 5.
			Assert.Equal("Ace", shown.Params["Nick"]);
			shown.ShowInvite(new Dynamic { { "name", "Cem" }, { "loc", "lobby/2" } });
			Assert.Equal(-100, shown.Params["Type"]);

			GlobalModel.socialModel = new SocialModel();
			GlobalModel.socialModel.updateChannelProperty("f/2", new Dynamic { { "id", 2 }, { "loc", "lobby/3" }, { "online", true } });
			// Setting a friend online in a lobby raises a notice on the instance given to Setup;
			// its Type is the string "-4", not an int.
			Assert.Equal("-4", shown.Params["Type"]);
			var friend = GlobalModel.socialModel.findFriendById(2);
			// Each key is the expected Type; the empty-string key becomes null through as int?, so
			// rel 3 expects no Type at all.
			var cases = new Dictionary<object, Dynamic> {
				[-1] = new Dynamic { { "rel", 0 } }, [-2] = new Dynamic { { "rel", 1 } }, [-5] = new Dynamic { { "online", true }, { "unreadcount", 2 } },
				[-3] = new Dynamic { { "online", false } }, [""] = new Dynamic { { "rel", 3 } }
			};
			foreach (var c in cases) {
				shown.ShowFriend(c.Value, friend);
				Assert.Equal(c.Key as int?, shown.Params?["Type"]);
			}
			var errors = new StringWriter();
			var stderr = Console.Error;
			Console.SetError(errors);
			// A non-boolean online shows nothing and writes the props to standard error, which is
			// redirected around this call only.
			shown.ShowFriend(new Dynamic { { "loc", "lobby/3" }, { "online", "yes" } }, friend);
			Console.SetError(stderr);
			Assert.Null(shown.Params);
			Assert.Contains("Props={\"loc\":\"lobby/3\",\"online\":\"yes\"}", errors.ToString());
		}

		[Fact]
		public void RateAsksWhenTheScoreIsReachedUnlessRatedOrPostponed() {
			using (var server = Game.Server()) {
				string opened = null;
				// Captures the URL instead of opening it.
				Device.OpenUrl = url => opened = url;
				GlobalModel.myId = 1;
				// A game that ends before the server answers keeps the first day.
				Game.On(() => { Rate.Singleton.Setup(3, 10, 2, 1, true); Rate.Singleton.IncrementPlayScore(3); });
				// The stored status is keyed by player id 1.
				Game.Pump(() => Storage.Load<Dynamic>("__rateV2Status__1").ToBool("IsFirstDay"));
				Assert.True(Rate.Singleton.Check());
				Game.On(() => Rate.Singleton.RateUs(false, "app"));
				// After RateUs(false, ...), Check no longer asks.
				Assert.False(Rate.Singleton.Check());

				var again = new Rate();
				again.Setup(3, 10, 2, 1, false);
				// Set up with false as its last argument, a new instance does not ask.
				Assert.False(again.Check());
				again.RateUs(true, "app");
				// RateUs(true) opens the store page built from the app id.
				Assert.Equal("market://details?id=app", opened);
				Game.Resume();
				// The server's API then reports player 1 as rated before.
				Game.Pump(() => Game.Await(global::Calrario.Net.Api.Ask2Rate(1)).RatedBefore);

#pragma warning disable CS0618
				RateMe.Singleton.Setup(1, 0, 0, 1, 2);
				Game.Pump(() => RateMe.Singleton.Ready);
				RateMe.Singleton.Rate(false, "app");
				Assert.Equal(0, RateMe.GetRateModel(2).Success);
#pragma warning restore CS0618
			}
		}

		/// <summary>
		/// Clears Key's cached private value by reflection so Key.Value derives the key again under
		/// the new version.
		/// </summary>
		static string KeyOf(int version) {
			Key.Version = version;
			typeof(Key).GetField("_Value", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			return Key.Value;
		}

		[Fact]
		public void KeyHashesTheDeviceOrFallsBackToAStoredId() {
			Settings.Secure.Values[Settings.Secure.AndroidId] = "a1";
			string first = KeyOf(0);
			// Version 0 gives 32 uppercase hex digits; changing the model below changes them, so
			// the model is part of the input.
			Assert.Matches("^[0-9A-F]{32}$", first);
			Build.Model += "x";
			Assert.NotEqual(first, KeyOf(0));

			// CRC appends a dash and an uppercase hex checksum to its input.
			Assert.Equal("ab-C5", Key.CRC("ab"));
			Build.Serial = "S1";
			// Version 1 is the CRC of the Android id and the serial joined by a dash.
			Assert.Equal(Key.CRC("a1-S1"), KeyOf(1));
			Settings.Secure.Values.Remove(Settings.Secure.AndroidId);
			Build.Serial = "";
			// With neither an Android id nor a serial, version 1 falls back to a stored
			// 36-character id with a CRC suffix, and the repeat call returns the same one.
			string stored = KeyOf(1);
			Assert.Matches("^[0-9a-f-]{36}-[0-9A-F]+$", stored);
			Assert.Equal(stored, KeyOf(1));
		}

		class SceneA : Scene2D { }
		class SceneB : Scene2D { }

		[Fact]
		public void FpsCounterStoresEachScenesAverageWhenTheSceneChanges() {
			Storage.Save("__fpscount__SceneA", 5);
			// Init zeroes the stored average of each named scene.
			FPSCounter.Init(new[] { "SceneA" });
			Assert.Equal(0, Storage.Load("__fpscount__SceneA", 0));
			Scene2D.currentScene = new SceneA();
			var end = DateTime.UtcNow.AddMilliseconds(2100);
			// About 2.1 s of updates with 5 ms sleeps, so at most about 200 a second, hence the
			// 20..200 range below.
			while (DateTime.UtcNow < end) {
				FPSCounter.Update();
				Thread.Sleep(5);
			}
			Game.Pause();
			Scene2D.currentScene = new SceneB();
			// While paused, the scene change stores nothing.
			FPSCounter.Update();
			Assert.Equal(0, Storage.Load("__fpscount__SceneA", 0));
			Game.Resume();
			// After resuming, the next update stores SceneA's average.
			FPSCounter.Update();
			Assert.InRange(Storage.Load("__fpscount__SceneA", 0), 20, 200);
			Scene2D.currentScene = null;
		}

		[Fact]
		public void ClocksCountFromTheDevicesStartSoANeverInvitedPlayerIsNotInvited() {
			long appStart = (long)(DateTime.Now - System.Diagnostics.Process.GetCurrentProcess().StartTime).TotalMilliseconds;
			// Each clock must exceed the process's age by at least a second and not pass RealTime,
			// which is read after it.
			Assert.All(new[] { Platform.RealTime, Platform.GetActualTimer(), Platform.GetTimer() }, t => Assert.InRange(t, appStart + 1000, Platform.RealTime));
			// A fresh invite model is not counted as invited.
			Assert.False(new TableInviteModel().IsInvited);
		}
	}
}
