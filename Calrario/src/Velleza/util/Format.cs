/*
 * Turns numbers, durations and date strings into display text for the current locale, and does
 * Turkish-aware case changes. Number grouping depends on whether Locale.Current is "en", while the
 * money helpers place the currency sign by their language argument. The rounded money form builds
 * on numberFormat and moneyFormat, and CamelCase builds on Upper and Lower. The date helpers parse
 * with DateTime.Parse, which throws on text it cannot read.
 */
using Velleza;
using System;
using System.Collections.Generic;

namespace Velleza.Util
{
    public static class Format
    {
		private static Dictionary<string, string> RoundedUnits = new Dictionary<string, string> {
			{ "B_TR", "MYR" },
			{ "B_EN", "B" },
			{ "B_DE", "Mrd" },
			{ "M_TR", "MiL" },
			{ "M_EN", "M" },
			{ "M_DE", "Mio" },
			{ "K_TR", "BiN" },
			{ "K_EN", "K" },
			{ "K_DE", "Tsd" }
		};
		/// <summary>
		/// Groups the integer digits by threes from the right and keeps at most two decimals, cut
		/// rather than rounded, dropping them when they are 0 or 00; e.g. -1234567.891 gives
		/// -1,234,567.89 in English and -1.234.567,89 otherwise.
		/// </summary>
		public static string numberFormat(double number, int maxDecimals = 2, bool forceDecimals = false, bool siStyle = true)
		{
			// The invariant culture gives a dot as the decimal separator; the sign is kept out of
			// the digit groups.
			var parts = number.ToString(System.Globalization.CultureInfo.InvariantCulture).Split(".", StringSplitOptions.None);			
			var sign = parts[0].StartsWith("-") ? "-" : "";
			var part1 = parts[0].TrimStart('-');
			var len = part1.Length;
			var res = "";
			var en = Locale.Current == "en";
			// Each pass takes the last unused digits, up to three, and puts them in front; e.g.
			// "1234567" yields 567, then 234, then 1.
			while (len > 0) {				
				var ln = len - 3;
				if (ln < 0) ln = 0;
				if (res != "")
					res = en ? "," + res : "." + res;
				res = part1.Substring(ln, len - ln) + res;				
				len = len - 3;
			}
			if (parts.Length > 1) {
				var part2 = parts[1];
				if (part2 != "") {
					// Example: .05 is kept as 05, while .005 cuts to 00 and is dropped, so 1.005
					// prints as 1.
					if (part2.Length > 2)
						part2 = part2.Substring(0, 2);
					if (part2 == "0" || part2 == "00")
						part2 = "";
				}
				if (part2.Length > 0)
					res = res + (en ? "." + part2 : "," + part2);
			}
			return sign + res;
		}

		/// <summary>
		/// Example: 1500 gives $1,500 in English; with language "tr" the sign goes after the
		/// number, e.g. 1.500$ when the locale is also Turkish.
		/// </summary>
		public static string moneyFormat(double number, string language = null, int maxDecimals = 2, bool forceDecimals = false, bool siStyle = true)
        {
			var res = numberFormat(number, maxDecimals, forceDecimals, siStyle);
			if (language == null) language = Locale.Current;
			res = language == "tr" ? res + "$" : "$" + res;
			return res;
		}

		public static string moneyFormatTry(double number, string language = null, int maxDecimals = 2, bool forceDecimals = false, bool siStyle = true)
        {
			var res = numberFormat(number, maxDecimals, forceDecimals, siStyle);
			if (language == null) language = Locale.Current;
			// TL is appended after the number whatever the language.
			res = res + "TL";
			return res;
		}

		public static string moneyFormatRound(double number, string language = null)
		{
			if (language == null) language = Locale.Current;
			string unit = "";
			string neg = "";

			// Negative input is formatted as positive, with the minus put back in front of the
			// digits.
			if (number < 0) {
				neg = "-";				
				number = -number;
			}

			if (language == null) language = Locale.Current;
			
			string nmbr = "";
			// From 100000 upward the value is scaled to billions, millions or thousands and given
			// the locale's short unit; e.g. 2345678 becomes 2.34 followed by the shortMillion
			// text. Below that, the full number is used.
			if (number >= 1000000000) {
				nmbr = neg + numberFormat(number / 1000000000, 1, false, true);
				unit = Locale.@get("shortBillion");
			}
			else if (number >= 1000000) {
				nmbr = neg + numberFormat(number / 1000000, 1, false, true);
				unit = Locale.@get("shortMillion");
			}
			else if (number >= 100000) {
				nmbr = neg + numberFormat(number / 1000, 2, false, true);
				unit = Locale.@get("shortThousand");
			}

			if (unit != "")
            {
                nmbr += unit;
                // Here the minus sits inside the currency sign, as $-2.34 plus unit in English,
                // but on the unscaled path below it comes first, as -$500.
                nmbr = language == "tr" ? nmbr + "$" : "$" + nmbr;
				return nmbr;
			}
			return neg + moneyFormat(number, language);
		}

		public static string numberFormatRound(double number, string language = null)
		{
			// Same text as moneyFormatRound with every $ removed.
			return moneyFormatRound(number, language).Replace("$", "");
		}

		/// <summary>
		/// Minutes to HH:MM with two-digit padding; e.g. 125 gives 02:05 and 6000 gives 100:00.
		/// </summary>
		public static string ToMins(int value)
        {
			string hours = value >= 60 ? (value / 60 >= 10) ? string.Format("{0}", value / 60) : string.Format("0{0}", value / 60) : "00";
			value = value % 60;
			string mins = (value >= 10) ? string.Format("{0}", value) : ((value == 0) ? "00" : string.Format("0{0}", value));
			return hours + ":" + mins;
        }

        /// <summary>
        /// Seconds to HH:MM:SS without wrapping hours; e.g. 3725 gives 01:02:05 and 90000 gives
        /// 25:00:00.
        /// </summary>
        public static string ToTime(int value)
        {
            int second = value % 60;
            value -= second;
            value /= 60;
            int minut = value % 60;
            value -= minut;
            value /= 60;
            return (value < 10 ? "0" : "") + value.ToString() + ":" + (minut < 10 ? "0" : "") + minut.ToString() + ":" + (second < 10 ? "0" : "") + second.ToString();
        }

        /// <summary>
        /// Like ToTime, but hours wrap at 24 and whole days are prefixed with a localized word when
        /// nonzero; e.g. 90061 gives "1 Days 01:01:01" in English.
        /// </summary>
        public static string ToTimeWithDays(int value)
        {
            int second = value % 60;
            value -= second;
            value /= 60;
            int minut = value % 60;
            value -= minut;
            value /= 60;
            int hour = value % 24;
            value -= hour;
            value /= 24;
            return "" + (value == 0 ? "" : value.ToString() + (Locale.Current == "en" ? " Days " : (Locale.Current == "de" ? " Tage " : " Gün "))) + (hour < 10 ? "0" : "") + hour.ToString() + ":" + (minut < 10 ? "0" : "") + minut.ToString() + ":" + (second < 10 ? "0" : "") + second.ToString();
        }

        /// <summary>
        /// Drops seconds and tags each part with a letter, keeping a trailing space; e.g. 3725
        /// gives "01 H 02 M " in English.
        /// </summary>
        public static string ToTimeWithDaysShort(int value)
        {
            int second = value % 60;
            value -= second;
            value /= 60;
            int minut = value % 60;
            value -= minut;
            value /= 60;
            int hour = value % 24;
            value -= hour;
            value /= 24;
            var withDays = "";
            withDays += (value == 0 ? "" : value.ToString() + (Locale.Current == "en" ? " D " : (Locale.Current == "de" ? " T " : " G ")));
            withDays += (hour < 10 ? "0" : "") + hour.ToString() + (Locale.Current == "en" ? " H " : (Locale.Current == "de" ? " S " : " S "));
            withDays += (minut < 10 ? "0" : "") + minut.ToString() + (Locale.Current == "en" ? " M " : (Locale.Current == "de" ? " M " : " D "));
            return withDays;
        }

        public static string Percent(double value)
        {
            // Math.Round rounds halves to even, so 12.5 shows as 12 and 13.5 as 14; Turkish puts
            // the sign first.
            value = (int)System.Math.Round(value);
            if (Locale.Current == "tr")
            {
                return "%" + value.ToString();
            }
            return value.ToString() + "%";
        }

        public static string DaysAgo(string value)
        {
            // Today is detected by comparing year and day of year with the local clock; other
            // dates show as month/day/year in English and day.month.year otherwise.
            var format = (Locale.Current == "en") ? "MM/dd/yyyy" : "dd.MM.yyyy";
            var now = DateTime.Now;
            DateTime date = DateTime.Parse(value);
            string day = "";
            if (date.Year == now.Year && date.DayOfYear == now.DayOfYear)
            {
                day = Locale.Current == "en" ? "TODAY" : "BUGÜN";
            }
            else
            {
                day = date.ToLocalTime().ToString(format);
            }
            return day ?? "";
        }

        public static string MinutesToAgoByDate(string value)
        {
            if (value == null) return value;
            DateTime dt;
            // A string that cannot be parsed leaves dt at DateTime.MinValue, and the age is
            // counted from there.
            DateTime.TryParse(value, out dt);


            var ts = DateTime.Now - dt;
            var minutes = ts.TotalMinutes;
            return MinutesToAgo(minutes.ToInt());
        }

        /// <summary>
        /// Picks the largest fitting unit by integer division; e.g. 1500 minutes is 25 hours and 1
        /// day, giving aDayAgo.
        /// </summary>
        public static string MinutesToAgo(int value)
        {
            var min = ((double)value).ToInt();
            var hours = min / 60;
            var days = hours / 24;
            var weeks = days / 7;
            var months = days / 30;

            if (min == 0)
            {
                return Locale.@get("lessMinuteAgo");
            }
            if (min == 1)
            {
                return Locale.@get("aMinuteAgo");
            }
            if (min < 60)
            {
                return Locale.@get("minutesAgo", min);
            }
            if (hours == 1)
            {
                return Locale.@get("anHourAgo");
            }
            if (hours < 24)
            {
                return Locale.@get("hoursAgo", hours);
            }

            if (days == 1)
            {
                return Locale.@get("aDayAgo");
            }
            if (days < 7)
            {
                return Locale.@get("daysAgo", days);
            }
            if (weeks == 1)
            {
                return Locale.@get("aWeekAgo");
            }
            // Days 28 and 29 make four weeks but zero months, so they reach aMonthAgo below; 50000
            // minutes is 34 days, 4 weeks and 1 month, which also gives aMonthAgo.
            if (weeks < 4)
            {
                return Locale.@get("weeksAgo", weeks) ;
            }
            if (months <= 1)
            {
                return Locale.@get("aMonthAgo");
            }
            if (months <= 3)
            {
                return Locale.@get("monthsAgo", months) ;
            }
            // Anything from four months on is capped at the three-months text.
            return Locale.@get("monthsAgo", 3);
        }

        public static string HourMin(string value)
        {
            // Parses the text, converts it to local time and formats it as 12-hour with AM/PM in
            // English or 24-hour otherwise.
            var format = (Locale.Current == "en") ? "h:mm tt" : "H:mm";
            string result;
            DateTime date = DateTime.Parse(value);
            date = date.ToLocalTime();
            result = date.ToString(format);

            return result ?? "";
        }

        /// <summary>
        /// Only strings containing a plus change, e.g. "yyyy-MM-dd HH:mm+03" becomes "yyyy/MM/dd
        /// HH:mm GMT+03"; every minus is replaced in that case.
        /// </summary>
        public static void FormatUtcString(ref string value)
        {
            if (value.Contains("+"))
            {
                value = value.Replace("-", "/").Replace("+", " GMT+");
            }
        }

        /// <summary>
        /// Seconds to the largest whole unit with a localized word and a trailing space, singular
        /// only for exactly 1; e.g. 7200 gives "2 hours " and 3599 gives "59 minutes " in English.
        /// </summary>
        public static string TimeShort(int value)
        {
            if ((value / 3600) > 0)
            {
                if ((value / 3600) > 1)
                {
                    return (value / 3600).ToString() + (Locale.Current == "en" ? " hours " : (Locale.Current == "de" ? " Stunden " : " saat "));
                }
                else
                {
                    return (value / 3600).ToString() + (Locale.Current == "en" ? " hour " : (Locale.Current == "de" ? " Stunde " : " saat "));
                }
            }
            if ((value / 60) > 0)
            {
                if ((value / 60) > 1)
                {
                    return (value / 60).ToString() + (Locale.Current == "en" ? " minutes " : (Locale.Current == "de" ? " Minuten " : " dakika "));
                }
                else
                {
                    return (value / 60).ToString() + (Locale.Current == "en" ? " minute " : (Locale.Current == "de" ? " Minute " : " dakika "));
                }
            }
            else if (value > 1)
            {
                return "" + value + (Locale.Current == "en" ? " seconds " : (Locale.Current == "de" ? " Sekunden " : " saniye "));
            }

            // Zero also lands here, as "0 second " in English.
            return "" + value + (Locale.Current == "en" ? " second " : (Locale.Current == "de" ? " Sekunde " : " saniye "));

        }

        public static string Upper(string value)
        {
            switch (Locale.Current)
            {
                case "en":
                case "de":
                    return value.ToUpper().Replace('İ', 'I');
            }

            // Other locales map i and İ to İ character by character, so "istanbul" gives
            // "İSTANBUL" whatever the culture's own rule for i.
            char[] normal = value.ToCharArray();
            char[] upper = value.ToUpper().ToCharArray();

            String result = "";
            for (int i = 0; i < normal.Length; i++)
            {
                switch (normal[i])
                {
                    case 'i':
                    case '\u0130':
                        result += '\u0130';
                        break;
                    default:
                        result += upper[i].ToString();
                        break;
                }
            }
            return result;
        }

        public static string Lower(string value)
        {
            switch (Locale.Current)
            {
                case "en":
                case "de":
                    return value.ToLower().Replace('ı', 'i');
            }

            char[] normal = value.ToCharArray();
            char[] lower = value.ToLower().ToCharArray();

            String result = "";
            for (int i = 0; i < normal.Length; i++)
            {
                switch (normal[i])
                {
                    case 'I': //73
                    case '\u0131': //305 
						result += '\u0131';
                        break;
                    default:
                        result += lower[i].ToString();
                        break;
                }
            }
            return result;
        }

        public static string CamelCase(string value)
        {
            // Splitting on single spaces keeps empty tokens, so runs of spaces survive; e.g.
            // "hELLO  wORLD" gives "Hello  World".
            String[] tokens = value.Split(' ');

            String result = "";

            for (int i = 0; i < tokens.Length; i++)
            {
                if (tokens[i].Length > 1)
                {
                    result += Upper(tokens[i].Substring(0, 1)) + Lower(tokens[i].Substring(1));
                }
                else if (tokens[i].Length == 1)
                {
                    result += Upper(tokens[i]);
                }
                if (i + 1 < tokens.Length)
                {
                    result += " ";
                }
            }
            return result;
        }
    }
}
