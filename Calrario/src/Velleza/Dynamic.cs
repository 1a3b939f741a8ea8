using System.Collections.Generic;

namespace Velleza
{
	/// <summary>
	/// A loosely typed object: string keys, any values. A missing key reads as null.
	/// </summary>
	public class Dynamic : Dictionary<string, object>
	{
		public Dynamic() { }

		public Dynamic(IDictionary<string, object> values) : base(values) { }

		public new object this[string key] {
			get { object value; return key != null && TryGetValue(key, out value) ? value : null; }
			set { base[key] = value; }
		}

		/// <summary>Copies every entry of other into this one, overwriting, and returns this.</summary>
		public Dynamic AddAll(Dynamic other) {
			if (other != null) foreach (var pair in other) base[pair.Key] = pair.Value;
			return this;
		}

		// Key readers as members, so that files which don't import Velleza still find them.
		public string ToString(string key) => TypeExtensions.ToString(this, key);
		public int ToInt(string key) => TypeExtensions.ToInt(this, key);
		public double ToDouble(string key) => TypeExtensions.ToDouble(this, key);
		public Dynamic ToDynamic(string key) => TypeExtensions.ToDynamic(this, key);
	}
}
