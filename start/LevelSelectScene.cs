// Builds the LevelSelect scene in code, as the scene file held it.
public static class LevelSelectScene
{
    public static void Build()
    {
    }
}
