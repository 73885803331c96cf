using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;

// Builds the Splash scene in code, as the scene file held it.
public static class SplashScene
{
    public static void Build()
    {
        // The managers the later scenes take from the first one; each keeps itself across scenes,
        // so on a later visit the kept one stands for the scene's copy.
        Manager<UIManager>("UIManager");
        Manager<LevelLoader>("LevelLoader");
        Manager<SpriteSpineManager>("SpriteSpineManager");
        Manager<GameDataManager>("GameDataManager");
        Manager<AudioManager>("AudioManager");
        Manager<AndroidSDKManager>("AndroidSDKManager");
        Manager<ParticleManager>("ParticleManager");

        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        new GameObject("EventSystem", typeof(EventSystem));
        Engine.LoadPrefabFile(ScenePrefab("Splash"));
        new GameObject("CanvasUI2", typeof(RectTransform));
    }

    static void Manager<T>(string name) where T : Component
    {
        if (Object.FindObjectOfType<T>() == null)
        {
            new GameObject(name).AddComponent<T>();
        }
    }

    // A scene-only prefab file under start/Scenes.
    public static string ScenePrefab(string name)
    {
        return Path.Combine(Engine.RootPath, "start", "Scenes", name + ".prefab");
    }
}
