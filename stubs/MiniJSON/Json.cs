// Stands in for MiniJSON (the small JSON reader/writer that the game imports as MiniJSON.Json).
// Hands on to System.Text.Json: objects become Dictionary<string, object>, arrays List<object>,
// whole numbers long, other numbers double, true/false bool, null null. Text that is not JSON
// gives null, which the callers' "as IDictionary" casts expect.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (string.IsNullOrEmpty(json)) {
				return null;
			}
			try {
				using (JsonDocument doc = JsonDocument.Parse(json)) {
					return ToObject(doc.RootElement);
				}
			} catch (JsonException) {
				return null;
			}
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				var dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) {
					dict[p.Name] = ToObject(p.Value);
				}
				return dict;
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) {
					list.Add(ToObject(item));
				}
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long l;
				if (e.TryGetInt64(out l)) {
					return l;
				}
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		/// <summary>
		/// Writes dictionaries as objects (keys as text), other collections as arrays, numbers,
		/// bools and null as themselves, and anything else as its text.
		/// </summary>
		public static string Serialize(object obj)
		{
			using (var stream = new MemoryStream()) {
				var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
				using (var writer = new Utf8JsonWriter(stream, options)) {
					Write(writer, obj);
				}
				return System.Text.Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void Write(Utf8JsonWriter w, object obj)
		{
			if (obj == null) {
				w.WriteNullValue();
			} else if (obj is string || obj is char) {
				w.WriteStringValue(obj.ToString());
			} else if (obj is bool) {
				w.WriteBooleanValue((bool)obj);
			} else if (obj is IDictionary) {
				w.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)obj) {
					w.WritePropertyName(entry.Key.ToString());
					Write(w, entry.Value);
				}
				w.WriteEndObject();
			} else if (obj is IEnumerable) {
				w.WriteStartArray();
				foreach (object item in (IEnumerable)obj) {
					Write(w, item);
				}
				w.WriteEndArray();
			} else if (obj is float || obj is double || obj is decimal) {
				w.WriteRawValue(Convert.ToDouble(obj).ToString("R", CultureInfo.InvariantCulture));
			} else if (obj is Enum) {
				w.WriteNumberValue(Convert.ToInt64(obj));
			} else if (obj is IConvertible && obj.GetType().IsPrimitive) {
				w.WriteRawValue(Convert.ToString(obj, CultureInfo.InvariantCulture));
			} else {
				w.WriteStringValue(obj.ToString());
			}
		}
	}
}
