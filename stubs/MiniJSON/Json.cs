// Stands in for MiniJSON (the small JSON reader/writer that the game imports as MiniJSON.Json).
// Hands on to System.Text.Json: objects become Dictionary<string, object>, arrays List<object>,
// whole numbers long, other numbers double, true/false bool, null null. Text that is not JSON
// gives null, which the callers' "as IDictionary" casts expect.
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
		/// Writes what Deserialize gives back as JSON: dictionaries as objects, lists as arrays,
		/// text, long and double numbers, bools and null as themselves.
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
			} else if (obj is string) {
				w.WriteStringValue((string)obj);
			} else if (obj is bool) {
				w.WriteBooleanValue((bool)obj);
			} else if (obj is Dictionary<string, object>) {
				w.WriteStartObject();
				foreach (KeyValuePair<string, object> entry in (Dictionary<string, object>)obj) {
					w.WritePropertyName(entry.Key);
					Write(w, entry.Value);
				}
				w.WriteEndObject();
			} else if (obj is List<object>) {
				w.WriteStartArray();
				foreach (object item in (List<object>)obj) {
					Write(w, item);
				}
				w.WriteEndArray();
			} else if (obj is long) {
				w.WriteNumberValue((long)obj);
			} else {
				w.WriteRawValue(((double)obj).ToString("R", CultureInfo.InvariantCulture));
			}
		}
	}
}
