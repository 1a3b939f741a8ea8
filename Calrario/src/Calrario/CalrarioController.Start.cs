using Calrario.Net;
using Velleza;

namespace Calrario
{
	/// <summary>The game's start: connect, log in as this device, then start the parts that wait for the player.</summary>
	public partial class CalrarioController
	{
		const int RetryMillis = 1000;
		// Rate asks for a rating after this many plays on the first day, after it, and again this many days after "later".
		const int RateFirstDayPlays = 3, RatePlays = 10, RateRemindDays = 3;

		public override void Start() {
			Notification.Setup(new ModuleNotification());
			FPSCounter.Init(new string[0]);
			var net = GameNetwork.I;
			net.OnConnect = () => GameNetwork.sendLogin(Key.Value, UserPreferences.LastLoginType);
			net.OnLogin = LoggedIn;
			// A lost connection is reported and tried again; the friend list is asked for again at the next login.
			net.OnDisconnect = () => {
				Logger.LogErr("connection lost, retrying in " + RetryMillis + " ms");
				Timer.delay(Connect, RetryMillis);
			};
			Connect();
		}

		static void Connect() {
			GameNetwork.I.connect(ServerConfig.Host, ServerConfig.Port);
		}

		static void LoggedIn(Dynamic answer) {
			SocialNetwork.I.onConnect();
			BlockManager.FetchBlockedIds();
			Rate.Singleton.Setup(RateFirstDayPlays, RatePlays, RateRemindDays, GlobalModel.myId, answer.ToBool("new"));
		}

		public override void Update() {
			FPSCounter.Update();
		}
	}
}
