// Stand-in for the Unity engine: SceneManager (loads registered scene builders at the end of the frame).
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists here; Unity's enum also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName, null);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.LoadScene(sceneName, op);
            return op;
        }

        internal static void RaiseLoaded(string name)
        {
            active = new Scene { name = name };
            if (sceneLoaded == null)
            {
                return;
            }
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try
                {
                    handler(active, LoadSceneMode.Single);
                }
                catch (System.Exception e)
                {
                    Debug.ReportException(e);
                }
            }
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            active = default;
        }
    }
}
