// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent with persistent calls).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        // A call set up in a scene or prefab: target object, method name, optional fixed argument.
        internal sealed class PersistentCall
        {
            public Object target;
            public string method;
            public object arg;
            public bool hasArg;
        }

        internal List<PersistentCall> persistent = new List<PersistentCall>();

        internal void AddPersistentCall(Object target, string method, object arg, bool hasArg)
        {
            persistent.Add(new PersistentCall { target = target, method = method, arg = arg, hasArg = hasArg });
        }

        internal void InvokePersistent(object[] dynamicArgs)
        {
            foreach (PersistentCall call in persistent.ToArray())
            {
                if (call.target == null)
                {
                    continue;
                }
                object[] args = call.hasArg ? new[] { call.arg } : dynamicArgs;
                // Methods are matched by name and argument count alone, and the arguments are then
                // converted to the found parameter types; Unity matches persistent calls by their
                // parameter types.
                MethodInfo m = FindMethod(call.target.GetType(), call.method, args.Length);
                if (m == null)
                {
                    Debug.LogError("Persistent call: no method " + call.target.GetType().Name + "." + call.method);
                    continue;
                }
                ParameterInfo[] ps = m.GetParameters();
                for (int i = 0; i < args.Length; i++)
                {
                    args[i] = Convert(args[i], ps[i].ParameterType);
                }
                try
                {
                    m.Invoke(call.target, args);
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException ?? e;
                }
            }
        }

        static MethodInfo FindMethod(Type type, string name, int count)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == count)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            GameObject go = value as GameObject ?? (value as Component)?.gameObject;
            if (go != null)
            {
                return type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        // A copy for a clone: persistent calls with their objects mapped; runtime listeners are not copied.
        internal UnityEventBase CloneWith(Func<object, object> map)
        {
            UnityEventBase e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall c in persistent)
            {
                e.persistent.Add(new PersistentCall { target = (Object)map(c.target), method = c.method, arg = map(c.arg), hasArg = c.hasArg });
            }
            return e;
        }
    }

    /// <summary>
    /// This UnityEvent offers only AddListener and Invoke; Unity's also has RemoveListener and
    /// RemoveAllListeners.
    /// </summary>
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
