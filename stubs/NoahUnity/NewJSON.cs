// Stands in for the JSON decoder that comes with the ad/reward SDK (NewJSON.JsonDecode), used by
// NoahHandler on the SDK's callback text: objects become Hashtable, arrays ArrayList, numbers
// double, true/false bool; text that is not JSON gives null.
using System.Collections;
using System.Text.Json;

namespace NoahUnity
{
	public static class NewJSON
	{
		public static object JsonDecode(string json)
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
				var table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) {
					table[p.Name] = ToObject(p.Value);
				}
				return table;
			case JsonValueKind.Array:
				var list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray()) {
					list.Add(ToObject(item));
				}
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
}
