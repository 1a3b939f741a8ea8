using Calrario.Module;
using Velleza;

namespace Calrario
{
	/// <summary>
	/// The program's notices on screen: each notice's details go to the open scene's
	/// NotificationModules through SetInfo. Set it up with Notification.Setup.
	/// </summary>
	public class ModuleNotification : Notification
	{
		public override void ShowInformation(Dynamic props) {
			base.ShowInformation(props);
			Show(Scene2D.currentScene);
		}

		public override void ShowError(Dynamic props) {
			base.ShowError(props);
			Show(Scene2D.currentScene);
		}

		public override void ShowAchivements(Dynamic props) {
			base.ShowAchivements(props);
			Show(Scene2D.currentScene);
		}

		public override void ShowInvite(object invite) {
			base.ShowInvite(invite);
			Show(Scene2D.currentScene);
		}

		public override void ShowFriend(Dynamic props, object friend) {
			base.ShowFriend(props, friend);
			Show(Scene2D.currentScene);
		}

		/// <summary>A notice with no details (NotificationParams null) shows nothing.</summary>
		static void Show(Sprite2D sprite) {
			if (NotificationParams == null) return;
			(sprite as NotificationModule)?.SetInfo(NotificationParams);
			if (sprite is Group2D group)
				group.Children.ForEach(Show);
		}
	}
}
