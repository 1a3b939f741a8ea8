using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Velleza
{
	/// <summary>
	/// Loose readers for parsed JSON values. A null value reads as 0, false or null; a keyed read
	/// of a missing key (or of something that is not a dictionary) reads as a null value.
	/// </summary>
	public static class TypeExtensions
	{
		static object Get(object o, string key) {
			return o is IDictionary map && key != null ? map[key] : null;
		}

		public static object ToObject(this object o, string key) {
			return Get(o, key);
		}

		public static bool ToBool(this object o) {
			if (o is bool b) return b;
			if (o is string s) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
			return o.ToDouble() != 0;
		}

		public static bool ToBool(this object o, string key) {
			return Get(o, key).ToBool();
		}

		/// <summary>Fractions are cut off; a digit char gives its digit ('3' gives 3).</summary>
		public static int ToInt(this object o) {
			return o is int i ? i : (int)o.ToLong();
		}

		public static int ToInt(this object o, string key) {
			return Get(o, key).ToInt();
		}

		public static long ToLong(this object o) {
			if (o is int i) return i;
			if (o is long l) return l;
			if (o is string s && long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
			return (long)o.ToDouble();
		}

		public static long ToLong(this object o, string key) {
			return Get(o, key).ToLong();
		}

		public static float ToFloat(this object o, string key) {
			return (float)Get(o, key).ToDouble();
		}

		/// <summary>Text is parsed with a dot as the decimal separator; what doesn't parse gives 0.</summary>
		public static double ToDouble(this object o) {
			double d;
			switch (o) {
				case null: return 0;
				case bool b: return b ? 1 : 0;
				case char c: return c >= '0' && c <= '9' ? c - '0' : 0;
				case string s: return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
				case IConvertible n: return n.ToDouble(CultureInfo.InvariantCulture);
				default: return 0;
			}
		}

		public static double ToDouble(this object o, string key) {
			return Get(o, key).ToDouble();
		}

		/// <summary>Null when the key is missing or its value is null.</summary>
		public static string ToString(this object o, string key) {
			var value = Get(o, key);
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public static Dynamic ToDynamic(this object o, string key) {
			return Get(o, key) as Dynamic;
		}

		public static List<T> ToList<T>(this object o, string key) {
			return (Get(o, key) as IEnumerable)?.Cast<T>().ToList();
		}
	}
}
