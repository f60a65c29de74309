// Replacement for the outside plugin MiniJSON: Deserialize only, handing the parsing on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON {

  public static class Json {
    /// <summary>
    /// JSON text as Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long (a whole
    /// number), double, bool or null; null for text that is not JSON.
    /// </summary>
    public static object Deserialize(string json) {
      if (json == null) {
        return null;
      }
      try {
        using (var document = JsonDocument.Parse(json)) {
          return Value(document.RootElement);
        }
      } catch (JsonException) {
        return null;
      }
    }

    static object Value(JsonElement element) {
      switch (element.ValueKind) {
        case JsonValueKind.Object:
          var table = new Dictionary<string, object>();
          foreach (var property in element.EnumerateObject()) {
            table[property.Name] = Value(property.Value);
          }
          return table;
        case JsonValueKind.Array:
          var list = new List<object>();
          foreach (var item in element.EnumerateArray()) {
            list.Add(Value(item));
          }
          return list;
        case JsonValueKind.String:
          return element.GetString();
        case JsonValueKind.Number:
          long whole;
          return element.TryGetInt64(out whole) ? (object)whole : element.GetDouble();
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
