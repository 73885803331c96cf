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
        Board board = PlayPanelsTest.Play(game, 1, progress);
        if (progress == 1)
        {
            game.Run("wait 0.5", "drag Board/\"Node 23\" 72 0");
        }
        for (int i = 0; i < 20 && board.state == GameState.None; i++)
        {
            PlayPanelsTest.SwipeMatch(game);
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
}
