// Stand-in for Xamarin.Android's Java.Util.Locale (Mono.Android).
namespace Java.Util
{
	public sealed class Locale : Java.Lang.Object
	{
		public static Locale Us { get; } = new Locale ("en", "US");

		public Locale (string language, string country)
		{
			// Kept as given; Java lower-cases the language and upper-cases the country.
			Language = language;
			Country = country;
		}

		public string Language { get; }
		public string Country { get; }
	}
}
