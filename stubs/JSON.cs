// Stand-in for the JSON helper class the game imports: not the original, a thin wrapper over System.Text.Json's JsonNode.
using System;
using System.Text.Json;
using System.Text.Json.Nodes;

public class JSON
{
    private readonly JsonObject node;

    /// <summary>Parses an object; a text that is not a JSON object throws, as a parse error.</summary>
    public JSON(string text)
    {
        node = JsonNode.Parse(text) as JsonObject;
        if (node == null)
            throw new FormatException("JSON: not an object: " + text);
    }

    private JSON(JsonObject node)
    {
        this.node = node ?? new JsonObject();
    }

    public string serialized
    {
        get { return node.ToJsonString(); }
    }

    private JsonValue Value(string key)
    {
        JsonNode value;
        return node.TryGetPropertyValue(key, out value) ? value as JsonValue : null;
    }

    /// <summary>A number, a fractional one truncated; anything else gives 0.</summary>
    public int ToInt(string key)
    {
        JsonValue value = Value(key);
        if (value == null || value.GetValueKind() != JsonValueKind.Number)
            return 0;
        return (int)value.GetValue<double>();
    }

    public bool ToBoolean(string key)
    {
        JsonValue value = Value(key);
        return value != null && value.GetValueKind() == JsonValueKind.True;
    }

    /// <summary>A string as it is, another value as its JSON text; a missing key or null gives "".</summary>
    public string ToString(string key)
    {
        JsonNode value;
        if (!node.TryGetPropertyValue(key, out value) || value == null)
            return string.Empty;
        if (value is JsonValue && value.GetValueKind() == JsonValueKind.String)
            return value.GetValue<string>();
        return value.ToJsonString();
    }

    public JSON ToJSON(string key)
    {
        JsonNode value;
        node.TryGetPropertyValue(key, out value);
        return new JSON(value == null ? null : value.DeepClone() as JsonObject);
    }

    /// <summary>Only T = JSON is used: each element as an object (a non-object element is an empty one).</summary>
    public T[] ToArray<T>(string key) where T : JSON
    {
        JsonNode value;
        node.TryGetPropertyValue(key, out value);
        JsonArray array = value as JsonArray;
        if (array == null)
            return new T[0];
        T[] result = new T[array.Count];
        for (int i = 0; i < array.Count; i++)
            result[i] = (T)new JSON(array[i] == null ? null : array[i].DeepClone() as JsonObject);
        return result;
    }
}
