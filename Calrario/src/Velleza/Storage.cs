using System;
using System.Globalization;
using System.IO;

namespace Velleza
{
	/// <summary>
	/// Values kept on the device across restarts: one JSON file per key in Folder. A Dynamic,
	/// nested ones included, loads back as a Dynamic.
	/// </summary>
	public static class Storage
	{
		/// <summary>Where the files live; the host (or a test) may point it elsewhere.</summary>
		public static string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Calrario", "Storage");

		static string PathOf(string key) {
			return Path.Combine(Folder, Uri.EscapeDataString(key) + ".json");
		}

		/// <summary>def when nothing is stored under key.</summary>
		public static T Load<T>(string key, T def = default(T)) {
			var path = PathOf(key);
			if (!File.Exists(path)) return def;
			var value = Json.parse(File.ReadAllText(path));
			if (value == null) return def;
			return value is T t ? t : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}

		public static void Save<T>(string key, T value) {
			Directory.CreateDirectory(Folder);
			File.WriteAllText(PathOf(key), Json.stringify(value));
		}

		public static void Delete(string key) {
			File.Delete(PathOf(key));
		}
	}
}
