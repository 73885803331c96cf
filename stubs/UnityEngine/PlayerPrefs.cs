// Stand-in for the Unity engine: PlayerPrefs kept in a JSON file (Engine.PrefsPath).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        internal static void Reset() => values = null;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(Engine.PrefsPath))
                    {
                        foreach (KeyValuePair<string, JToken> kv in JObject.Parse(File.ReadAllText(Engine.PrefsPath)))
                        {
                            values[kv.Key] = kv.Value.Type == JTokenType.Integer ? (object)(int)kv.Value
                                : kv.Value.Type == JTokenType.Float ? (float)kv.Value : (object)(string)kv.Value;
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        // Kept in memory until Save, as on a device.
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;

        /// <summary>
        /// Only this call writes the file. Unity also writes preferences when the application
        /// quits.
        /// </summary>
        public static void Save()
        {
            JObject o = new JObject();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                o[kv.Key] = kv.Value is float f ? new JValue((double)f) : JToken.FromObject(kv.Value);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Engine.PrefsPath)));
            File.WriteAllText(Engine.PrefsPath, o.ToString());
        }
    }
}
