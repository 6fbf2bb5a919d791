// Stand-in for the Unity "JSONObject" class (global namespace): a small JSON tree to build and print; parsing and printing are done by Newtonsoft.Json.
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    private JToken token;

    /// <summary>An empty object.</summary>
    public JSONObject()
    {
        token = new JObject();
    }

    /// <summary>Parses JSON text; text that is not JSON gives a null value.</summary>
    public JSONObject(string json)
    {
        try
        {
            using (var reader = new JsonTextReader(new StringReader(json ?? "")))
            {
                reader.DateParseHandling = DateParseHandling.None;
                token = JToken.ReadFrom(reader);
            }
        }
        catch (JsonException)
        {
            token = JValue.CreateNull();
        }
    }

    private JSONObject(JToken token)
    {
        this.token = token;
    }

    public static JSONObject Create()
    {
        return new JSONObject();
    }

    /// <summary>A JSON null value.</summary>
    public static JSONObject nullJO
    {
        get { return new JSONObject(JValue.CreateNull()); }
    }

    /// <summary>The text of a string value; null for any other kind of value.</summary>
    public string str
    {
        get { return token.Type == JTokenType.String ? (string)token : null; }
    }

    public void AddField(string name, JSONObject value) { Put(name, value == null ? JValue.CreateNull() : value.token); }
    public void AddField(string name, string value) { Put(name, new JValue(value)); }
    public void AddField(string name, int value) { Put(name, new JValue(value)); }
    public void AddField(string name, bool value) { Put(name, new JValue(value)); }
    public void AddField(string name, float value) { Put(name, new JValue(value)); }

    public void SetField(string name, JSONObject value) { AddField(name, value); }
    public void SetField(string name, string value) { AddField(name, value); }
    public void SetField(string name, int value) { AddField(name, value); }
    public void SetField(string name, bool value) { AddField(name, value); }
    public void SetField(string name, float value) { AddField(name, value); }

    private void Put(string name, JToken value)
    {
        var obj = token as JObject;
        if (obj == null)
        {
            obj = new JObject();
            token = obj;
        }
        obj[name] = value;
    }

    /// <summary>The member of that name, or null when there is none (or this is not an object).</summary>
    public JSONObject GetField(string name)
    {
        var obj = token as JObject;
        JToken value;
        if (obj == null || !obj.TryGetValue(name, out value))
            return null;
        return new JSONObject(value);
    }

    public string print(bool pretty = false)
    {
        return token.ToString(pretty ? Formatting.Indented : Formatting.None);
    }

    public override string ToString()
    {
        return print(false);
    }

    /// <summary>Two JSONObjects are equal when they hold the same JSON.</summary>
    public override bool Equals(object obj)
    {
        var other = obj as JSONObject;
        return other != null && JToken.DeepEquals(token, other.token);
    }

    public override int GetHashCode()
    {
        return ToString().GetHashCode();
    }
}
