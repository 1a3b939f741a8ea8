/*
 * Checks the utility helpers: StateManager round deltas, locale-aware formatting, Dynamic
 * accessors, colour parsing, caches and random ranges. Culture and Locale.Current are shared, so
 * the formatting test sets them itself and restores en-US and en at the end.
 */
using System;
using System.Globalization;
using System.Linq;
using Velleza;
using Velleza.Util;
using Xunit;

namespace Tests
{
	public class UtilTests
	{
		[Fact]
		public void StateManagerEndGivesOnlyValuesNewSinceLastEnd() {
			// End returns the values added since Begin that were not added in the previous round,
			// joined with commas, or null when there are none. "over" repeats in round two, so
			// only "up" is new, and round three adds nothing new.
			var states = new StateManager<string>();
			states.Begin(); states.Add("down"); states.Add("over");
			Assert.Equal("down,over", states.End());
			states.Begin(); states.Add("over"); states.Add("up");
			Assert.Equal("up", states.End());
			states.Begin(); states.Add("up");
			Assert.Null(states.End());
		}

		[Fact]
		public void FormatFollowsTheLocale() {
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			Locale.Current = "en";
			// Values round to two decimals, so 1234567.891 becomes 1,234,567.89.
			Assert.Equal("1,234,567.89", Format.numberFormat(1234567.891));
			Assert.Equal("-123,456", Format.numberFormat(-123456));
			Assert.Equal("$1,500", Format.moneyFormat(1500));
			Assert.Equal("$2.5M", Format.moneyFormatRound(2500000));
			// 3725 seconds is 1 hour, 2 minutes and 5 seconds. 90061 is 86400 plus 3600 plus 60
			// plus 1, which is one day and 01:01:01.
			Assert.Equal("01:02:05", Format.ToTime(3725));
			Assert.Equal("1 Days 01:01:01", Format.ToTimeWithDays(90061));
			Assert.Equal("42%", Format.Percent(41.6));
			Assert.Equal("5 minutes ago", Format.MinutesToAgo(5));
			// A timestamp from today gives TODAY, while older dates use the locale's date pattern.
			Assert.Equal("TODAY", Format.DaysAgo(DateTime.Now.ToString("o")));
			Assert.Equal("03/04/2020", Format.DaysAgo("2020-03-04T12:00:00"));
			Assert.Equal("noSuchKey", Locale.get("noSuchKey"));

			Locale.Current = "tr";
			Assert.Equal("2,5MiL$", Format.moneyFormatRound(2500000));
			Assert.Equal("%42", Format.Percent(41.6));
			// 125 minutes is reported as 2 hours, dropping the remaining 5 minutes.
			Assert.Equal("2 saat önce", Format.MinutesToAgo(125));
			Assert.Equal("04.03.2020", Format.DaysAgo("2020-03-04T12:00:00"));
			Assert.Equal("İSTANBUL", Format.Upper("istanbul"));
			Assert.Equal("ışık", Format.Lower("IŞIK"));
			Assert.Equal("İyi Oyunlar", Format.CamelCase("iyi OYUNLAR"));

			Locale.Current = "de";
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			Assert.Equal("1.234,5", Format.numberFormat(1234.5));
			Assert.Equal("$2,5Mio", Format.moneyFormatRound(2500000));
			// Three weeks is 30240 minutes.
			Assert.Equal("vor 3 Wochen", Format.MinutesToAgo(3 * 7 * 24 * 60));
			Assert.Equal("ISTANBUL", Format.Upper("istanbul"));
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			Locale.Current = "en";
		}

		[Fact]
		public void TypeExtensionsReadMissingKeysNullsAndDigitChars() {
			var json = new Dynamic { { "n", "12" }, { "f", 2.9 }, { "b", 1 } };
			Assert.Equal(12, json.ToInt("n"));
			// 2.9 truncates to 2 and 1 reads as true. A missing key gives 0, false or null, and a
			// null receiver also gives 0.
			Assert.Equal(2, json.ToInt("f"));
			Assert.True(json.ToBool("b"));
			Assert.False(json.ToBool("none"));
			Assert.Equal(0, json.ToInt("none"));
			Assert.Null(json.ToString("none"));
			Assert.Equal(0, ((object)null).ToInt("n"));
			// The char '3' converts to its digit value 3.
			Assert.Equal(3, "seat3"[4].ToInt());
			Assert.Equal(1.5, "1.5".ToDouble());
		}

		[Fact]
		public void ParserReadsShortLongAndAlphaColors() {
			// With three digits, each digit is doubled and alpha is FF. With eight digits, alpha
			// comes first, so #80336699 has alpha 0x80.
			Assert.Equal(0xFFFF8800u, Parser.parseColor("#f80"));
			Assert.Equal(0xFF336699u, Parser.parseColor("#336699"));
			Assert.Equal(0x80336699u, Parser.parseColor("#80336699"));
			Assert.True(Parser.isColor("#aB"));
			// Without the leading # the text is not a colour, while mixed-case hex digits are
			// accepted.
			Assert.False(Parser.isColor("336699"));
		}

		[Fact]
		public void CachesKeepAndEvict() {
			// setCache returns the previous value, null for a new key, and clear returns the
			// removed one.
			Assert.Null(Cache.setCache("utiltest", 1));
			Assert.Equal(1, Cache.setCache("utiltest", 2));
			Assert.Equal(2, Cache.getCache("utiltest"));
			Assert.Equal(2, Cache.clear("utiltest"));
			Assert.False(Cache.hasCacheKey("utiltest"));
			Assert.Throws<Exception>(() => Cache.setCache("utiltest", 1, 5));

			var lru = new LRUCache<string>(2, 100);
			lru.set("a", "A"); lru.set("b", "B");
			Assert.Equal("A", lru.get("a"));
			// Reading "a" made it the most recent entry, so adding "c" to the two-entry cache
			// evicts "b".
			lru.set("c", "C");
			Assert.Null(lru.get("b"));
			Assert.Equal("A", lru.get("a"));
			Assert.Equal("C", lru.get("c"));

			var bytes = new LRUCache<string>(10, 5);
			// An entry whose size of 6 exceeds the limit of 5 is not kept, while one of size 1 is.
			bytes.set("big", "X", 6); bytes.set("small", "Y", 1);
			Assert.Null(bytes.get("big"));
			Assert.Equal("Y", bytes.get("small"));
		}

		[Fact]
		public void RandomStaysInRange() {
			for (int i = 0; i < 200; i++) {
				Assert.InRange(Velleza.Util.Random.Int(3, 7), 3, 7);
				Assert.InRange(Velleza.Util.Random.Float(-1, 1), -1, 1);
			}
			Assert.Matches("^[ab]{16}$", Velleza.Util.Random.String(16, "ab"));
			// With two symbols, about half of the 2000 characters should be 'b'; the range 800 to
			// 1200 allows for chance.
			Assert.InRange(Velleza.Util.Random.String(2000, "ab").Count(c => c == 'b'), 800, 1200);
		}
	}
}
