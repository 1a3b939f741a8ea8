using System.Collections.Generic;
using System.Text.Json;

namespace Velleza
{
	/// <summary>
	/// JSON text to and from plain values: objects come back as Dynamic, arrays as List&lt;object&gt;,
	/// whole numbers as int (long when too big for int).
	/// </summary>
	public static class Json
	{
		/// <summary>Null when the value can't be written as JSON.</summary>
		public static string stringify(object value) {
			try {
				return JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object));
			} catch (System.Exception) {
				return null;
			}
		}

		/// <summary>Null when the text isn't JSON.</summary>
		public static object parse(string text) {
			try {
				using (var doc = JsonDocument.Parse(text)) {
					return ToValue(doc.RootElement);
				}
			} catch (JsonException) {
				return null;
			}
		}

		static object ToValue(JsonElement e) {
			switch (e.ValueKind) {
				case JsonValueKind.Object:
					var obj = new Dynamic();
					foreach (var p in e.EnumerateObject()) obj[p.Name] = ToValue(p.Value);
					return obj;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (var item in e.EnumerateArray()) list.Add(ToValue(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Number:
					if (e.TryGetInt32(out int i)) return i;
					if (e.TryGetInt64(out long l)) return l;
					return e.GetDouble();
				default: return null;
			}
		}
	}
}
