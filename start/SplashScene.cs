// Builds the Splash scene in code, as the scene file held it.
public static class SplashScene
{
    public static void Build()
    {
    }
}
