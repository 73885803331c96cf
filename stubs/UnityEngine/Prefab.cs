// Stand-in for the Unity engine: prefab files (plain JSON) built into inactive templates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Prefab
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        // The root is a template: never active in the hierarchy, so nothing in it wakes up.
        internal static GameObject Build(string json)
        {
            JObject j = JObject.Parse(json);
            List<(Component, JObject)> pending = new List<(Component, JObject)>();
            GameObject root = Node(j, null, pending);
            foreach ((Component c, JObject entry) in pending)
            {
                foreach (JProperty p in entry.Properties())
                {
                    if (p.Name != "type")
                    {
                        SetMember(c, p.Name, p.Value, root);
                    }
                }
            }
            return root;
        }

        static GameObject Node(JObject j, Transform parent, List<(Component, JObject)> pending)
        {
            GameObject go = new GameObject((string)j["name"] ?? "GameObject", (bool?)j["rect"] ?? false);
            if (parent == null)
            {
                go.template = true;
            }
            else
            {
                go.transform.Attach(parent);
            }
            go.activeFlag = (bool?)j["active"] ?? true;
            if (j["position"] != null)
            {
                go.transform.localPosition = (Vector3)Convert(j["position"], typeof(Vector3), null);
            }
            if (j["size"] != null && go.transform is RectTransform rt)
            {
                rt.sizeDelta = (Vector2)Convert(j["size"], typeof(Vector2), null);
            }
            foreach (JObject entry in (j["components"] as JArray) ?? new JArray())
            {
                Type type = FindType((string)entry["type"]);
                if (type == null)
                {
                    Debug.LogError("Prefab: unknown component type " + entry["type"]);
                    continue;
                }
                pending.Add((go.AddComponent(type), entry));
            }
            foreach (JObject child in (j["children"] as JArray) ?? new JArray())
            {
                Node(child, go.transform, pending);
            }
            return go;
        }

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type found))
            {
                return found;
            }
            for (int pass = 0; pass < 2 && found == null; pass++)
            {
                if (pass == 1)
                {
                    try { Assembly.Load("Game"); } catch (Exception) { }
                }
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] all;
                    try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
                    foreach (Type t in all)
                    {
                        if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t)
                            && (found == null || t.Namespace == null))
                        {
                            found = t;
                        }
                    }
                }
            }
            if (found != null)
            {
                types[name] = found;
            }
            return found;
        }

        /// <summary>
        /// This writes the first field of that name, public or private, or else the first writable
        /// property, searching from the runtime type up through its base types. Unity's serializer,
        /// by contrast, fills only serializable fields (public, or marked SerializeField) and never
        /// calls property setters.
        /// </summary>
        static void SetMember(object target, string name, JToken value, GameObject root)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(name, flags);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType, root));
                    return;
                }
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Convert(value, p.PropertyType, root));
                    return;
                }
            }
            Debug.LogError("Prefab: " + target.GetType().Name + " has no member " + name);
        }

        static GameObject Ref(string path, GameObject root)
        {
            GameObject go = path == "" ? root : root.transform.Find(path)?.gameObject;
            if (go == null)
            {
                Debug.LogError("Prefab: no object at " + path + " in " + root.name);
            }
            return go;
        }

        static object AsType(GameObject go, Type type)
        {
            if (go == null || type.IsInstanceOfType(go))
            {
                return go;
            }
            return go.GetComponent(type);
        }

        static float F(JToken t) => (float)t;

        static object Convert(JToken tok, Type type, GameObject root)
        {
            if (tok == null || tok.Type == JTokenType.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (tok is JObject o && o["ref"] != null)
            {
                return AsType(Ref((string)o["ref"], root), type);
            }
            if (tok is JObject a && a["asset"] != null)
            {
                return Resources.Load((string)a["asset"], typeof(Object).IsAssignableFrom(type) ? type : typeof(Object));
            }
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                UnityEventBase e = (UnityEventBase)Activator.CreateInstance(type, true);
                foreach (JObject call in (JArray)tok)
                {
                    GameObject target = Ref((string)call["target"] ?? "", root);
                    string comp = (string)call["component"];
                    Object obj = string.IsNullOrEmpty(comp) ? (Object)target : target?.GetComponent(FindType(comp) ?? typeof(Transform));
                    JToken arg = call["arg"];
                    object argValue = arg is JObject r && r["ref"] != null ? Ref((string)r["ref"], root) : (arg as JValue)?.Value;
                    e.AddPersistentCall(obj, (string)call["method"], argValue, arg != null);
                }
                return e;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, (string)tok);
            }
            if (tok is JArray v && v.Count > 0 && v[0].Type != JTokenType.Object)
            {
                if (type == typeof(Vector2)) return new Vector2(F(v[0]), F(v[1]));
                if (type == typeof(Vector3)) return new Vector3(F(v[0]), F(v[1]), v.Count > 2 ? F(v[2]) : 0);
                if (type == typeof(Color)) return new Color(F(v[0]), F(v[1]), F(v[2]), v.Count > 3 ? F(v[3]) : 1);
            }
            if (tok is JArray items)
            {
                if (type.IsArray)
                {
                    Type et = type.GetElementType();
                    Array arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        arr.SetValue(Convert(items[i], et, root), i);
                    }
                    return arr;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    Type et = type.GetGenericArguments()[0];
                    IList list = (IList)Activator.CreateInstance(type);
                    foreach (JToken item in items)
                    {
                        list.Add(Convert(item, et, root));
                    }
                    return list;
                }
            }
            if (tok is JObject fields && type != typeof(object))
            {
                object inst = Activator.CreateInstance(type, true);
                foreach (JProperty p in fields.Properties())
                {
                    SetMember(inst, p.Name, p.Value, root);
                }
                return inst;
            }
            return tok.ToObject(type);
        }
    }
}
