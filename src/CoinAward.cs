/*
 * Coin amounts given for finishing a level and for watching a video.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinAward
{
    public const int LevelFinish = 10;
    public const int WatchVideo = 30;
}
