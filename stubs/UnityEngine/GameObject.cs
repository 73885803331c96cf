// Stand-in for the Unity engine: GameObject (components, activation, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool kept;       // DontDestroyOnLoad (on a root)
        internal bool template;   // a loaded prefab (root): never updated or found
        Transform trans;

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            trans = rect ? new RectTransform() : new Transform();
            trans.gameObject = this;
            components.Add(trans);
            Engine.Register(this);
        }

        public Transform transform => trans;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored as the layer here; Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => ActiveChain && !trans.root.gameObject.template;

        // Active up to the root, ignoring whether the root is a prefab template.
        internal bool ActiveChain => activeFlag && (trans.parent == null || trans.parent.gameObject.ActiveChain);

        internal void ReplaceTransform(Transform t)
        {
            components[0] = t;
            trans = t;
            t.gameObject = this;
        }

        public void SetActive(bool value)
        {
            if (value == activeFlag)
            {
                return;
            }
            // Activation here only sends Awake to behaviours not yet awoken, and deactivation only
            // stops coroutines; Unity also sends OnEnable and OnDisable.
            bool was = activeInHierarchy;
            activeFlag = value;
            if (!was && activeInHierarchy)
            {
                Engine.Activated(this);
            }
            else if (was && !activeInHierarchy)
            {
                Engine.Deactivated(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (!(trans is RectTransform))
                {
                    RectTransform rt = new RectTransform();
                    rt.CopyFrom(trans);
                    ReplaceTransform(rt);
                }
                return trans;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            c.OnAdded();
            if (activeInHierarchy)
            {
                Engine.Awaken(c);
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));

        public Component GetComponentInChildren(Type type)
        {
            if (!ActiveChain)
            {
                return null;
            }
            Component c = GetComponent(type);
            if (c != null)
            {
                return c;
            }
            foreach (Transform child in trans.children)
            {
                c = child.gameObject.GetComponentInChildren(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.ActiveChain)
            {
                return;
            }
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.trans.children)
            {
                Collect(child.gameObject, includeInactive, list);
            }
        }

        // A name, or a path from an active root ("A/B"); active objects only.
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                // Path segments may be quoted or carry a "Name[N]" sibling index here, neither of
                // which Unity's Find supports.
                return Engine.FindPath(name.TrimStart('/'));
            }
            foreach (GameObject go in Engine.ActiveObjects())
            {
                if (go.name == name)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
