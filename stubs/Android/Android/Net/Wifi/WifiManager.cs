// Stand-in for Android's android.net.wifi.WifiManager (Mono.Android binding): the host's network card.
using System.Linq;
using System.Net.NetworkInformation;

namespace Android.Net.Wifi
{
	public class WifiManager : Java.Lang.Object
	{
		public WifiInfo ConnectionInfo => new WifiInfo();
	}

	public class WifiInfo : Java.Lang.Object
	{
		/// <summary>The first working card's address as aa:bb:..., or Android's placeholder without one.</summary>
		public string MacAddress {
			get {
				var card = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
					n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
				var bytes = card?.GetPhysicalAddress().GetAddressBytes();
				return bytes == null || bytes.Length == 0 ? "02:00:00:00:00:00" : string.Join(":", bytes.Select(b => b.ToString("x2")));
			}
		}
	}
}
