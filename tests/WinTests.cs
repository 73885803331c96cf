/*
 * ShowWin starts a level at a chosen progress and calls winUI.Show directly, then waits for the
 * panel to settle. Winning an older level keeps the progress and pays 10 coins. Quitting opens the
 * level info for the next level, which is capped at the progress and at 300. At level 300 no level
 * info opens.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WinTests
{
    const string Panel = "Canvas/PanelWin";

    // The board's end of bonus time, as Board calls it.
    static void ShowWin(GameHarness game, int level, int progress)
    {
        PlayLevel.Start(game, level, progress, 0.5f).winUI.Show();
        game.Run("wait 1.2");
    }

    [Fact]
    public void WinningAnOlderLevel_LeavesTheProgress_AndTheNextLevelIsCappedAtProgressAndAt300()
    {
        using GameHarness game = new GameHarness();
        ShowWin(game, 1, 3);
        // Level 1 at progress 3: the progress stays 3 and the coins go from 500 to 510.
        Assert.Equal((3, 510), (GameDataManager.Instance.LevelProgress, GameDataManager.Instance.CoinCount));
        game.Run("click " + Panel + "/Content/ButtonQuit", "wait 1");
        Assert.Equal((2, "2"), (LevelLoader.Instance.level, game.Find<Text>("CanvasUI2/PanelLevelInfo(Clone)/Content/Text").text));

        ShowWin(game, 5, 3);
        game.Run("click " + Panel + "/Content/ButtonQuit", "wait 1");
        // Winning level 5 would lead to 6, but it is capped at progress 3.
        Assert.Equal((3, "3"), (LevelLoader.Instance.level, game.Find<Text>("CanvasUI2/PanelLevelInfo(Clone)/Content/Text").text));

        ShowWin(game, 300, 300);
        // The newest level raises the progress to 301, yet quitting stays on level 300 and goes to
        // the map without level info.
        Assert.Equal(301, GameDataManager.Instance.LevelProgress);
        game.Run("click " + Panel + "/Content/ButtonQuit", "wait 1");
        Assert.NotNull(Object.FindObjectOfType<LevelSelectSceneController>());
        Assert.Equal(300, LevelLoader.Instance.level);
        Assert.Null(UIManager.Instance.GetPanel(UIType.LevelInfo));
    }
}
