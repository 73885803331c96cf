using UnityEngine;

// The scene builders, one per scene name.
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Splash", SplashScene.Build);
        Engine.RegisterScene("LevelSelect", LevelSelectScene.Build);
        Engine.RegisterScene("Play", PlayScene.Build);
    }
}
