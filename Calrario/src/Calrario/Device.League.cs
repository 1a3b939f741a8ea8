namespace Velleza
{
	public static partial class Device
	{
		/// <summary>The width at the screen's right edge that a cutout covers, in pixels; the host sets it.</summary>
		public static float screenSafeRight;
	}
}
