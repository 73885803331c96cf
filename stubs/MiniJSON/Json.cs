// Stands in for MiniJSON: parsing is handed on to Newtonsoft.Json and the result given in MiniJSON's
// shapes: Dictionary<string, object>, List<object>, long, double, string, bool or null.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    /// <summary>
    /// Date parsing is off, so date-like strings stay strings; ToObject walks the token tree, and a
    /// later duplicate key replaces an earlier one.
    /// </summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            JsonTextReader reader = new JsonTextReader(new StringReader(json));
            reader.DateParseHandling = DateParseHandling.None;
            return ToObject(JToken.ReadFrom(reader));
        }

        static object ToObject(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        dict[property.Name] = ToObject(property.Value);
                    }
                    return dict;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken item in (JArray)token)
                    {
                        list.Add(ToObject(item));
                    }
                    return list;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
