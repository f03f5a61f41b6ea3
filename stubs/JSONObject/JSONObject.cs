// Stand-in for the JSONObject library: parses a string, gives an array's items as list, an object's
// field by key and a string's value as str; the parsing is handed on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public class JSONObject
{
    public List<JSONObject> list = new List<JSONObject>();
    public string str;
    Dictionary<string, JSONObject> fields = new Dictionary<string, JSONObject>();

    public JSONObject(string text) : this(JsonDocument.Parse(text).RootElement)
    {
    }

    JSONObject(JsonElement element)
    {
        if (element.ValueKind == JsonValueKind.Array)
        {
            list = element.EnumerateArray().Select(e => new JSONObject(e)).ToList();
        }
        else if (element.ValueKind == JsonValueKind.Object)
        {
            foreach (JsonProperty p in element.EnumerateObject())
            {
                JSONObject value = new JSONObject(p.Value);
                fields[p.Name] = value;
                list.Add(value);
            }
        }
        else if (element.ValueKind == JsonValueKind.String)
        {
            str = element.GetString();
        }
    }

    public JSONObject this[string key]
    {
        get
        {
            JSONObject value;
            return fields.TryGetValue(key, out value) ? value : null;
        }
    }
}
