// Stand-in for the Unity engine: UnityEngine.Object (destroyed objects equal null), Instantiate, Destroy.
using System;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => instanceId;
        public override string ToString() => (IsNull(this) ? "null" : name) + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, (position, rotation));

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                Engine.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // This marks the root even when a child is passed. Unity keeps only root objects
                // and warns when given a child.
                go.transform.root.gameObject.kept = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.ActiveObjects())
            {
                Component c = go.GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }
    }
}
