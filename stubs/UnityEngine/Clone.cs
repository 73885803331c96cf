// Stand-in for the Unity engine: Instantiate as a deep clone of an object tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate clones a GameObject tree in two passes. CloneTree builds every object, transform
    /// and empty component and records old-to-new pairs in map. CopyFields then fills in the
    /// fields, so references into the copied tree point at the copies and other references stay
    /// shared.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, (Vector3 pos, Quaternion rot)? at)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // Anything but a GameObject or component comes back as a fresh instance with none
                // of the original's fields copied, unlike Unity, which copies its serialized data.
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(src, map, pairs);
            root.name = src.name + "(Clone)";
            foreach ((Component s, Component d) in pairs)
            {
                CopyFields(s, d, map);
            }
            if (parent != null)
            {
                root.transform.SetParent(parent, false);
            }
            if (at != null)
            {
                root.transform.position = at.Value.pos;
                root.transform.rotation = at.Value.rot;
            }
            if (root.activeInHierarchy)
            {
                Engine.Activated(root);
            }
            return original is Component ? (Object)map[original] : root;
        }

        static GameObject CloneTree(GameObject s, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject g = new GameObject(s.name, s.transform is RectTransform);
            g.activeFlag = s.activeFlag;
            g.layer = s.layer;
            g.tag = s.tag;
            map[s] = g;
            map[s.transform] = g.transform;
            Transform st = s.transform, gt = g.transform;
            gt.localPosition = st.localPosition;
            gt.localRotation = st.localRotation;
            gt.localScale = st.localScale;
            if (st is RectTransform sr)
            {
                ((RectTransform)gt).sizeDelta = sr.sizeDelta;
                ((RectTransform)gt).pivot = sr.pivot;
            }
            foreach (Component c in s.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = g;
                g.components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in st.children)
            {
                CloneTree(child.gameObject, map, pairs).transform.Attach(gt);
            }
            return g;
        }

        // Every instance field, public or private, declared below the engine's base classes.
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                CopyDeclared(t, src, dst, map);
            }
            if (src is Behaviour b)
            {
                ((Behaviour)dst).enabled = b.enabled;
            }
        }

        static void CopyDeclared(Type t, object src, object dst, Dictionary<object, object> map)
        {
            // Private fields without SerializeField are copied here like any other, where Unity's
            // clone leaves them at their fresh values.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (Copy(f.GetValue(src), map, out object v))
                {
                    f.SetValue(dst, v);
                }
            }
        }

        // False when the clone keeps its own fresh value (what the engine does not serialize:
        // delegates, dictionaries and other non-serializable objects).
        static bool Copy(object v, Dictionary<object, object> map, out object result)
        {
            result = v;
            if (v == null || v is string || v.GetType().IsValueType)
            {
                return true;
            }
            if (map.TryGetValue(v, out object mapped))
            {
                result = mapped;
                return true;
            }
            switch (v)
            {
                case Object _:
                    return true;
                case UnityEventBase e:
                    result = e.CloneWith(x => x != null && map.TryGetValue(x, out object m) ? m : x);
                    return true;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        arr.SetValue(Element(a.GetValue(i), map), i);
                    }
                    result = arr;
                    return true;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v)
                {
                    list.Add(Element(e, map));
                }
                result = list;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && !(type.Namespace ?? "").StartsWith("System"))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                map[v] = copy;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    CopyDeclared(t, v, copy, map);
                }
                result = copy;
                return true;
            }
            return false;
        }

        static object Element(object e, Dictionary<object, object> map) => Copy(e, map, out object r) ? r : e;
    }
}
