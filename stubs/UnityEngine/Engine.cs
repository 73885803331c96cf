// Stand-in for the Unity engine: the host side of the player loop (frames, messages, destroy, scenes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static string RootPath;
        public static string ResourcesPath;
        public static string PrefsPath;
        public static bool QuitRequested => Application.quitRequested;
        public static event Action OnReset;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<Component> deferredAwake = new List<Component>();
        static bool building;
        static string pendingScene;
        static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
        internal static int frame;

        static Engine()
        {
            RootPath = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory) ?? Directory.GetCurrentDirectory();
            ResourcesPath = Path.Combine(RootPath, "Resources");
            string prefs = Environment.GetEnvironmentVariable("GAME_PREFS");
            PrefsPath = string.IsNullOrEmpty(prefs) ? Path.Combine(RootPath, ".save", "playerprefs.json") : prefs;
        }

        static string FindRoot(string dir)
        {
            for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                if (File.Exists(Path.Combine(d.FullName, "Game.sln")))
                {
                    return d.FullName;
                }
            }
            return null;
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static IEnumerable<GameObject> Roots
        {
            get
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && !go.template && go.transform.parent == null)
                    {
                        yield return go;
                    }
                }
            }
        }

        internal static void Register(GameObject go) => objects.Add(go);

        // Active objects of the scene and the kept ones, roots in creation order, depth first.
        internal static IEnumerable<GameObject> ActiveObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in Roots)
            {
                AddActive(root, list);
            }
            return list;
        }

        static void AddActive(GameObject go, List<GameObject> list)
        {
            if (!go.activeFlag || go.destroyed)
            {
                return;
            }
            list.Add(go);
            foreach (Transform c in go.transform.children)
            {
                AddActive(c.gameObject, list);
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            scenes.Clear();
            destroyQueue.Clear();
            deferredAwake.Clear();
            building = false;
            pendingScene = null;
            pendingOps.Clear();
            frame = 0;
            Coroutines.Reset();
            Time.Reset();
            Input.Reset();
            EventSystem.ResetPointer();
            Resources.Reset();
            PlayerPrefs.Reset();
            Application.quitRequested = false;
            Debug.unityLogger.logEnabled = true;
            SceneManager.Reset();
            OnReset?.Invoke();
        }

        /// <summary>
        /// Each step runs one frame, with FixedUpdate sent exactly once whenever timeScale is above
        /// zero, while Unity sends it zero or more times a frame to keep pace with its fixed
        /// timestep; LateUpdate is never sent here.
        /// </summary>
        public static void Step()
        {
            frame++;
            Time.BeginFrame();
            Input.BeginFrame();
            RunStarts();
            if (Time.timeScale > 0)
            {
                RunMessage("FixedUpdate");
            }
            RunMessage("Update");
            Coroutines.RunInvokes();
            Coroutines.Run(false);
            Coroutines.Run(true);
            ProcessDestroys();
            ProcessSceneLoad();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.frameStep - 1e-3);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Step();
            }
        }

        public static GameObject FindPath(string path)
        {
            List<string> segs = SplitPath(path);
            if (segs.Count == 0)
            {
                return null;
            }
            foreach (GameObject root in Roots)
            {
                if (!root.activeFlag || root.name != segs[0])
                {
                    continue;
                }
                Transform t = root.transform;
                for (int i = 1; i < segs.Count && t != null; i++)
                {
                    t = Child(t, segs[i]);
                }
                if (t != null)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        // An active child by name; "Name[N]" is the Nth (from 1) of the siblings that share a name.
        static Transform Child(Transform t, string seg)
        {
            int n = 1;
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(seg, @"^(.*)\[(\d+)\]$");
            if (m.Success)
            {
                seg = m.Groups[1].Value;
                n = int.Parse(m.Groups[2].Value);
            }
            List<Transform> found = t.children.FindAll(c => c.gameObject.activeFlag && !c.destroyed && c.gameObject.name == seg);
            return n >= 1 && n <= found.Count ? found[n - 1] : null;
        }

        // Splits "A/B/\"Node 21\"" at slashes outside double quotes.
        public static List<string> SplitPath(string path)
        {
            List<string> segs = new List<string>();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            bool quoted = false;
            foreach (char ch in path.Trim())
            {
                if (ch == '"')
                {
                    quoted = !quoted;
                }
                else if (ch == '/' && !quoted)
                {
                    segs.Add(sb.ToString());
                    sb.Clear();
                }
                else
                {
                    sb.Append(ch);
                }
            }
            if (sb.Length > 0 || segs.Count > 0)
            {
                segs.Add(sb.ToString());
            }
            return segs;
        }

        public static GameObject LoadPrefabFile(string file)
        {
            GameObject go = Prefab.Build(File.ReadAllText(file));
            go.template = false;
            Activated(go);
            return go;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m))
            {
                return m;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    break;
                }
            }
            methods[(type, name)] = m;
            return m;
        }

        internal static void Call(object target, MethodInfo m, object[] args = null)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.ReportException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.ReportException(e);
            }
        }

        internal static void SendMessage(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m != null)
            {
                // The method's return value is discarded, so an IEnumerator Start or other message
                // is not run as a coroutine here, unlike Unity, which starts it as one.
                Call(mb, m);
            }
        }

        internal static void Awaken(Component c)
        {
            if (building)
            {
                deferredAwake.Add(c);
                return;
            }
            if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed)
            {
                mb.awoken = true;
                // Only Awake is sent on waking; Unity also sends OnEnable right after Awake to
                // enabled behaviours, which this stub never does.
                SendMessage(mb, "Awake");
            }
        }

        // The object became active in the hierarchy: Awake what has not woken yet.
        internal static void Activated(GameObject go)
        {
            if (!go.activeFlag || go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed && go.activeInHierarchy)
                {
                    Awaken(mb);
                }
            }
            foreach (Transform t in go.transform.children.ToArray())
            {
                Activated(t.gameObject);
            }
        }

        internal static void Deactivated(GameObject go) => Coroutines.StopInactive();

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in ActiveObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.awoken && !mb.started && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy)
                {
                    mb.started = true;
                    SendMessage(mb, "Start");
                }
            }
        }

        static void RunMessage(string name)
        {
            // Behaviours get each message in a fixed order here: objects depth first from roots in
            // creation order, then components in list order. Unity promises no order between
            // scripts unless an execution order is set.
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy)
                {
                    SendMessage(mb, name);
                }
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t) => destroyQueue.Add((obj, Time.time + t));

        static void ProcessDestroys()
        {
            for (int i = 0; i < destroyQueue.Count; i++)
            {
                (Object obj, float due) = destroyQueue[i];
                if (due <= Time.time + 1e-5f)
                {
                    destroyQueue.RemoveAt(i--);
                    if (obj)
                    {
                        DestroyNow(obj);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            // A Transform passed here is left as it is with nothing logged, while Unity refuses to
            // destroy a Transform and logs an error.
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                Collect(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                        {
                            SendMessage(mb, "OnDestroy");
                        }
                    }
                }
                go.transform.Detach();
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                    }
                    objects.Remove(g);
                }
                Coroutines.StopDestroyed();
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    SendMessage(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.go.components.Remove(c);
                Coroutines.StopDestroyed();
            }
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform t in go.transform.children)
            {
                Collect(t.gameObject, list);
            }
        }

        // ---- scenes ----

        internal static void LoadScene(string name, AsyncOperation op)
        {
            pendingScene = name;
            if (op != null)
            {
                pendingOps.Add(op);
            }
        }

        static void ProcessSceneLoad()
        {
            if (pendingScene == null)
            {
                return;
            }
            string name = pendingScene;
            pendingScene = null;
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered");
                return;
            }
            foreach (GameObject root in Roots)
            {
                if (!root.kept)
                {
                    DestroyNow(root);
                }
            }
            building = true;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.ReportException(e);
            }
            finally
            {
                building = false;
            }
            List<Component> list = deferredAwake;
            deferredAwake = new List<Component>();
            foreach (Component c in list)
            {
                if (!c.destroyed && c.go.activeInHierarchy)
                {
                    Awaken(c);
                }
            }
            foreach (AsyncOperation op in pendingOps)
            {
                op.isDone = true;
            }
            pendingOps.Clear();
            SceneManager.RaiseLoaded(name);
        }
    }
}
