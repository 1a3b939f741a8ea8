using System.IO;
using System.Reflection;

namespace Velleza
{
	/// <summary>
	/// The app's texts in the current language ("en", "tr" or "de"), read from its locale.json.
	/// A key the language lacks falls back to English, then to the key itself.
	/// </summary>
	public static class Locale
	{
		public static string Current = "en";

		static Dynamic strings;

		static Dynamic Strings {
			get {
				if (strings == null) {
					using (var reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("locale.json")))
						strings = (Dynamic)Json.parse(reader.ReadToEnd());
				}
				return strings;
			}
		}

		/// <summary>The text for key, with args filled into its {0}, {1}... places.</summary>
		public static string get(string key, params object[] args) {
			var text = Strings[Current].ToString(key) ?? Strings["en"].ToString(key) ?? key;
			return args.Length > 0 ? string.Format(text, args) : text;
		}

		public static string getLocalizedText(string key) {
			return get(key);
		}
	}
}
