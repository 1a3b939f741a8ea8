using System;
using System.Text;
using Android.OS;
using Android.Net.Wifi;
using Android.Provider;
using Java.Util;
using Velleza;
using Android.Content;

using icMD5 = System.Security.Cryptography.MD5;

namespace Calrario
{
	public static class Key
	{
		public static int Version; //  0 for old, 1 for new
		static String _Value;
		public static String Value
		{
			get
			{
				// Computed once per process; changing Version after the first read has no effect
				// on Value.
				if (_Value == null)
					_Value = Version == 0 ? CalculateVersion0() : CalculateVersion1();

				return _Value;
			}
		}


		internal static String CRC (String src)
		{
			int sum = src.Length;
			for(int i = 0; i < src.Length; i++) {
				sum += (int)src[i];
			}

			// Appends a one-byte hex checksum of length plus char codes, e.g. "ab" gives
			// 2+97+98=197, so "ab-C5".
			return (src + '-' + (sum & 0xFF).ToString("X"));
		}


		static String CalculateVersion0()
		{
			String result = null;
			string dev = Build.Serial;
			string a = Build.Board;
			string c = Build.CpuAbi;
			string e = Build.Display;
			string g = Build.Id;
			string i = Build.Model;
			string k = Build.Tags;
			string m = Build.User;
			string b = Build.Brand;
			string d = Build.Device;
			string f = Build.Host;
			string h = Build.Manufacturer;
			string j = Build.Product;
			string l = Build.Type;

			// Each Build field contributes only its length's last digit, so the id changes if any
			// field's length changes.
			string conc = "35" + (a.Length % 10) + (b.Length % 10) + (c.Length % 10) + (d.Length % 10) + (e.Length % 10) + (f.Length % 10) + (g.Length % 10) + (h.Length % 10) + (i.Length % 10) + (j.Length % 10) + (k.Length % 10) + (l.Length % 10) + (m.Length % 10);

			string android_id = Settings.Secure.GetString(GameActivity.I.ContentResolver, 
			                                              Settings.Secure.AndroidId);
			WifiManager wifi = (WifiManager)GameActivity.I.GetSystemService(Context.WifiService);
			string macadd = wifi.ConnectionInfo.MacAddress;
			// Any null part concatenates as empty, so a missing serial or MAC still yields a hash.
			string herseyi = dev + conc + android_id + macadd;

			icMD5 md5To = icMD5.Create();
			byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(herseyi);
			byte[] hash = md5To.ComputeHash(inputBytes);
			StringBuilder sb = new StringBuilder();
			for (int n = 0; n < hash.Length; n++) {
				sb.Append(hash[n].ToString("X2"));
			}
			// X2 already gives uppercase hex; the result is always 32 characters.
			result = sb.ToString().ToUpperInvariant();

			return result;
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

			// Only when both ids are missing is a random UUID used, and it is persisted so later
			// launches return the same value.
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
