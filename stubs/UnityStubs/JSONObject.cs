// Stand-in for the JSONObject library (not JSONObject), written from the game's calls: a tree of fields
// whose ToString writes valid JSON through System.Text.Json. An ARRAY keeps the values given to AddField
// and drops their keys.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

/// <summary>
/// Records fields in the order they are added and, on ToString, writes them through a
/// Utf8JsonWriter, nesting each JSONObject value; a value given to an OBJECT through Add is written
/// under an empty name.
/// </summary>
public class JSONObject
{
    public enum Type { OBJECT, ARRAY }

    public readonly Type type;
    readonly List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>>();

    public JSONObject(Type type) { this.type = type; }

    public void AddField(string name, JSONObject value) { fields.Add(new KeyValuePair<string, object>(name, value)); }
    public void AddField(string name, bool value) { fields.Add(new KeyValuePair<string, object>(name, value)); }
    public void AddField(string name, float value) { fields.Add(new KeyValuePair<string, object>(name, value)); }
    public void AddField(string name, int value) { fields.Add(new KeyValuePair<string, object>(name, value)); }
    public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, object>(name, value)); }
    public void Add(JSONObject value) { fields.Add(new KeyValuePair<string, object>(null, value)); }

    public override string ToString()
    {
        using MemoryStream stream = new MemoryStream();
        using (Utf8JsonWriter writer = new Utf8JsonWriter(stream)) Write(writer);
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    void Write(Utf8JsonWriter writer)
    {
        if (type == Type.OBJECT) writer.WriteStartObject(); else writer.WriteStartArray();
        foreach (KeyValuePair<string, object> field in fields)
        {
            if (type == Type.OBJECT) writer.WritePropertyName(field.Key ?? string.Empty);
            switch (field.Value)
            {
                case JSONObject j: j.Write(writer); break;
                case bool b: writer.WriteBooleanValue(b); break;
                case float f: writer.WriteNumberValue(f); break;
                case int i: writer.WriteNumberValue(i); break;
                default: writer.WriteStringValue((string)field.Value); break;
            }
        }
        if (type == Type.OBJECT) writer.WriteEndObject(); else writer.WriteEndArray();
    }
}
