using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WinTests
{
    const string Panel = "Canvas/PanelWin";

    // Level 1 on a fresh save: the tutorial's swap first, then matches of the goal's colour until
    // the win panel shows.
    static Board WinLevel1(GameHarness game, int progress)
    {
        Board board = PlayLevel.Start(game, 1, progress);
        if (progress == 1)
        {
            game.Run("wait 0.5", "drag Board/\"Node 23\" 72 0");
        }
        for (int i = 0; i < 20 && board.state == GameState.None; i++)
        {
            PlayLevel.SwipeMatch(game);
        }
        for (int i = 0; i < 60 && game.Find(Panel + "/Content/ButtonQuit") == null; i++)
        {
            game.Run("wait 0.5");
        }
        return board;
    }

    [Fact]
    public void WinningLevel1_RaisesProgress_PaysTheShownCoins_AndQuitOpensLevel2()
    {
        using GameHarness game = new GameHarness();
        Board board = WinLevel1(game, 1);
        int shown = int.Parse(game.Find<Text>(Panel + "/Content/Coin/Text").text);
        Assert.Equal(board.topUI.CointCount, shown);
        Assert.True(shown > 10);
        Assert.Equal((2, 500 + shown), (GameDataManager.Instance.LevelProgress, GameDataManager.Instance.CoinCount));

        // The video doubles the shown coins and pays the difference.
        game.Run("click " + Panel + "/Content/ButtonWatchVideo");
        Assert.Equal((2 * shown).ToString(), game.Find<Text>(Panel + "/Content/Coin/Text").text);
        Assert.Equal(500 + 2 * shown, GameDataManager.Instance.CoinCount);

        game.Run("click " + Panel + "/Content/ButtonQuit", "wait 1");
        Assert.NotNull(Object.FindObjectOfType<LevelSelectSceneController>());
        Assert.Equal(2, LevelLoader.Instance.level);
        Assert.NotNull(UIManager.Instance.GetPanel(UIType.LevelInfo));

        game.Restart();
        Assert.Equal((2, 500 + 2 * shown), (GameDataManager.Instance.LevelProgress, GameDataManager.Instance.CoinCount));
    }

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
        Assert.Equal((3, 510), (GameDataManager.Instance.LevelProgress, GameDataManager.Instance.CoinCount));
        game.Run("click " + Panel + "/Content/ButtonQuit", "wait 1");
        Assert.Equal((2, "2"), (LevelLoader.Instance.level, game.Find<Text>("CanvasUI2/PanelLevelInfo(Clone)/Content/Text").text));

        ShowWin(game, 5, 3);
        game.Run("click " + Panel + "/Content/ButtonQuit", "wait 1");
        Assert.Equal((3, "3"), (LevelLoader.Instance.level, game.Find<Text>("CanvasUI2/PanelLevelInfo(Clone)/Content/Text").text));

        ShowWin(game, 300, 300);
        Assert.Equal(301, GameDataManager.Instance.LevelProgress);
        game.Run("click " + Panel + "/Content/ButtonQuit", "wait 1");
        Assert.NotNull(Object.FindObjectOfType<LevelSelectSceneController>());
        Assert.Equal(300, LevelLoader.Instance.level);
        Assert.Null(UIManager.Instance.GetPanel(UIType.LevelInfo));
    }
}
