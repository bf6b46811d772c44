using System.Collections.Generic;
using TelteRex.LitJson;

/// <summary>
/// Helpers over JsonData for request building and ack reading. Global, as its callers find it without
/// a using of its own (e.g. 001_Champion/src/Assets/Scripts/Maldives_PH2/SystemMessageService.cs).
/// </summary>
public static class JsonExtension
{
    /// <summary>False for a null node too.</summary>
    public static bool ContainsKey(JsonData json, string key)
    {
        return json != null && json.ContainsKey(key);
    }

    /// <summary>Makes the node an array (kept as it is if it already is one), so an empty one is written as [].</summary>
    public static void DeclareArray(this JsonData json)
    {
        if (!json.IsArray)
            json.SetJsonType(JsonType.Array);
    }

    /// <summary>Sets a key to any value, mapping a non-JsonData value to its JSON form.</summary>
    public static void AddObject(this JsonData json, string key, object value)
    {
        json[key] = JsonMapper.ToJsonData(value);
    }

    /// <summary>The node's items mapped to T; an empty list for a null node.</summary>
    public static List<T> ParseArray<T>(this JsonData json)
    {
        return json == null ? new List<T>() : (List<T>)JsonMapper.Import(typeof(List<T>), json);
    }

    /// <summary>The value under a key mapped to T; default(T) when the node or the key is missing.</summary>
    public static T ToObject<T>(this JsonData json, string key)
    {
        return json != null && json.ContainsKey(key) ? (T)JsonMapper.Import(typeof(T), json[key]) : default(T);
    }

    public static T GetObject<T>(this JsonData json, string key) { return ToObject<T>(json, key); }

    public static T GetValue<T>(this JsonData json, string key) { return ToObject<T>(json, key); }
}
