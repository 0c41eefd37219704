// Replacement for the outside MiniJSON helper: hands the parsing to System.Text.Json and returns objects
// as Hashtable, arrays as ArrayList, numbers as double, and strings, bools and null as they are.
using System.Collections;
using System.Text.Json;

public class MiniJSON {
	public static object jsonDecode(string json) {
		using (JsonDocument document = JsonDocument.Parse(json)) {
			return ToValue(document.RootElement);
		}
	}

	static object ToValue(JsonElement element) {
		switch (element.ValueKind) {
		case JsonValueKind.Object:
			var table = new Hashtable();
			foreach (JsonProperty property in element.EnumerateObject()) {
				table[property.Name] = ToValue(property.Value);
			}
			return table;
		case JsonValueKind.Array:
			var list = new ArrayList();
			foreach (JsonElement item in element.EnumerateArray()) {
				list.Add(ToValue(item));
			}
			return list;
		case JsonValueKind.String:
			return element.GetString();
		case JsonValueKind.Number:
			return element.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}
}
