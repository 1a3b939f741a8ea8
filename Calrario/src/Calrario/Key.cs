/*
 * Builds a per-device identifier string once and caches it. Version selects between two schemes:
 * an MD5 hash of build properties, the Android id and the Wi-Fi MAC address, or the Android id and
 * serial (or a stored random UUID) with a checksum suffix.
 */
using System;
using System.Text;
using Android.OS;
using Android.Net.Wifi;
using Android.Provider;
using Java.Util;
using Velleza;
using Android.Content;

using System.Security.Cryptography;

namespace Calrario
{
	public static class Key
	{
		/// <summary>
		/// Must be set before Value is first read, because the result is cached and later changes
		/// to Version have no effect.
		/// </summary>
		public static int Version; //  0 for old, 1 for new
		static String _Value;
		public static String Value
		{
			get
			{
				if (_Value == null)
					_Value = Version == 0 ? CalculateVersion0() : CalculateVersion1();

				return _Value;
			}
		}


		/// <summary>
		/// Appends a one-byte checksum: the length plus every char code, masked to the low 8 bits
		/// and written as unpadded uppercase hex. For example, "ab" gives 2+97+98=197, so the
		/// result is "ab-C5".
		/// </summary>
		internal static String CRC (String src)
		{
			int sum = src.Length;
			for(int i = 0; i < src.Length; i++) {
				sum += (int)src[i];
			}

			return (src + '-' + (sum & 0xFF).ToString("X"));
		}


		static String CalculateVersion0()
		{
			string serial = Build.Serial;
			string board = Build.Board;
			string cpuAbi = Build.CpuAbi;
			string display = Build.Display;
			string buildId = Build.Id;
			string model = Build.Model;
			string tags = Build.Tags;
			string user = Build.User;
			string brand = Build.Brand;
			string device = Build.Device;
			string host = Build.Host;
			string manufacturer = Build.Manufacturer;
			string product = Build.Product;
			string type = Build.Type;

			// Each build property contributes only one digit, its length modulo 10.
			string conc = "35" + (board.Length % 10) + (brand.Length % 10) + (cpuAbi.Length % 10) + (device.Length % 10) + (display.Length % 10) + (host.Length % 10) + (buildId.Length % 10) + (manufacturer.Length % 10) + (model.Length % 10) + (product.Length % 10) + (tags.Length % 10) + (type.Length % 10) + (user.Length % 10);

			string android_id = Settings.Secure.GetString(GameActivity.I.ContentResolver, 
			                                              Settings.Secure.AndroidId);
			WifiManager wifi = (WifiManager)GameActivity.I.GetSystemService(Context.WifiService);
			string macadd = wifi.ConnectionInfo.MacAddress;
			string combined = serial + conc + android_id + macadd;

			MD5 md5 = MD5.Create();
			byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(combined);
			byte[] hash = md5.ComputeHash(inputBytes);
			StringBuilder sb = new StringBuilder();
			for (int n = 0; n < hash.Length; n++) {
				sb.Append(hash[n].ToString("X2"));
			}
			// X2 already yields uppercase hex, so ToUpperInvariant does not change the result.
			return sb.ToString().ToUpperInvariant();
		}


		static String CalculateVersion1()
		{
			String result = null;
			string skey = "__gendevid__";

			String android_id = "";
			try {
				android_id = Settings.Secure.GetString(GameActivity.I.ContentResolver,
					Settings.Secure.AndroidId);
			}
			catch (Exception){}

			String serial = "";
			try {
				serial = Build.Serial;
			}
			catch (Exception){}

			// The fallback is used only when both values are missing or failed to load. A random
			// UUID is then persisted under skey so the same value is reused on later runs.
			if(string.IsNullOrEmpty(android_id) && string.IsNullOrEmpty(serial)) {
				result = Storage.Load<String>(skey, null);
				if (result == null)
				{
					result = UUID.RandomUUID().ToString();
					Storage.Save(skey, result);
				}
			}
			else
				result = android_id + '-' + serial;

			return CRC(result);
		}

	}
}
