// Stand-in for MiniJSON: the parsing is handed on to System.Text.Json.
using System.Text.Json;

namespace MiniJSON
{
  public static class Json
  {
    public static object Deserialize(string json)
    {
      if (json == null)
        return null;
      using var document = JsonDocument.Parse(json);
      return ToObject(document.RootElement);
    }

    static object ToObject(JsonElement e) => e.ValueKind switch
    {
      JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => ToObject(p.Value)),
      JsonValueKind.Array => e.EnumerateArray().Select(ToObject).ToList(),
      JsonValueKind.String => e.GetString(),
      JsonValueKind.Number => e.TryGetInt64(out long l) ? l : e.GetDouble(),
      JsonValueKind.True => true,
      JsonValueKind.False => false,
      _ => null,
    };
  }
}
