using System;

namespace Velleza
{
	/// <summary>The device the game runs on.</summary>
	public static class Device
	{
		/// <summary>Opens an address outside the game; the host (the device) sets how.</summary>
		public static Action<string> OpenUrl = url => { };

		/// <summary>Opens the store's page of the app, where the player rates it.</summary>
		public static void OpenRateUrl(string appId) {
			OpenUrl("market://details?id=" + appId);
		}

		/// <summary>The width at the screen's right edge that a cutout covers, in pixels; the host sets it.</summary>
		public static float screenSafeRight;
	}
}
