using UnityEngine;
using UnityEngine.EventSystems;

// Builds the LevelSelect scene in code, as the scene file held it.
public static class LevelSelectScene
{
    public static void Build()
    {
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        new GameObject("EventSystem", typeof(EventSystem));
        Engine.LoadPrefabFile(SplashScene.ScenePrefab("LevelSelect"));
        new GameObject("LevelSelectSceneController", typeof(LevelSelectSceneController));
        new GameObject("CanvasUI2", typeof(RectTransform));
        // Active at start: it registers itself with UIManager, then hides.
        Engine.LoadPrefabFile(SplashScene.ScenePrefab("UIBuyGameBeforeItem"));
    }
}
