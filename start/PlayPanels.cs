using UnityEngine;

// The panels that open from play, built into the Play scene and wired to the board.
public static class PlayPanels
{
    public static void Build(GameObject board, Transform canvas)
    {
    }
}
