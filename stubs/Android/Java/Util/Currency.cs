// Stand-in for Xamarin.Android's Java.Util.Currency (Mono.Android): an ISO 4217 currency.
using System.Globalization;

namespace Java.Util
{
	public sealed class Currency : Java.Lang.Object
	{
		Currency (string code)
		{
			CurrencyCode = code;
		}

		public string CurrencyCode { get; }

		public static Currency GetInstance (string currencyCode) => new Currency (currencyCode);

		// The currency of the locale's country.
		public static Currency GetInstance (Locale locale) => new Currency (new RegionInfo (locale.Country).ISOCurrencySymbol);

		public override string ToString () => CurrencyCode;
	}
}
