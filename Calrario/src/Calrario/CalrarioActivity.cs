using Android.OS;
using Velleza;

namespace Calrario
{
	/// <summary>The app's launcher activity (AndroidManifest.xml): its game is CalrarioController.</summary>
	public class CalrarioActivity : GameActivity
	{
		protected override void OnCreate(Bundle savedInstanceState) {
			Game = CalrarioController.instance;
			base.OnCreate(savedInstanceState);
		}
	}
}
