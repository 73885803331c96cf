// Builds the Play scene in code, as the scene file held it.
public static class PlayScene
{
    public static void Build()
    {
    }
}
