// Stand-in for the Unity engine: prefab files (plain JSON) built into inactive templates.
namespace UnityEngine
{
    internal static class Prefab
    {
        internal static GameObject Build(string json)
        {
            GameObject go = new GameObject("prefab");
            go.template = true;
            return go;
        }
    }
}
