// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Members forward to the object in go; coroutines and Invoke go to Coroutines.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
            internal set { go = value; }
        }

        public Transform transform => go.transform;
        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);

        // Called once when AddComponent creates the component (not for clones).
        internal virtual void OnAdded() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting it only stores the flag; Unity also calls OnEnable or OnDisable.
        /// </summary>
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);

        public void Invoke(string methodName, float time) => Coroutines.AddInvoke(this, methodName, time, -1);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Coroutines.AddInvoke(this, methodName, time, repeatRate);
    }
}
