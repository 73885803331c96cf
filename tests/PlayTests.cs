using UnityEngine;
using Xunit;

// Playing a level: the swipes, the cascade, the specials, the goals and the end of the level, on
// small levels from tests/Fixtures/Play (a fixed 5x5 layout each; the refill comes from the seed).
public class PlayTests
{
    [Fact]
    public void AWinningSwipe_ClearsTheGoal_TheBonusTimeEndsOnTheWinPanel_WhichPaysItsCoinsAndQuitOpensLevel2()
    {
        using (GameHarness h = new GameHarness())
        {
            Board board = PlayLevel.Start(h, 1, fixtures: "Play");
            Assert.Equal("3", h.Text("Canvas/Top/Moves/Text"));
            Assert.Equal("3", PlayLevel.Goal(h, 0));

            // Row 5 becomes three of the goal's colour.
            PlayLevel.Swipe(h, 22, 23);
            h.Run("wait 1");
            Assert.Equal("2", h.Text("Canvas/Top/Moves/Text"));
            Assert.Equal(0, LevelLoader.Instance.gameTargetData[0].amount);

            // Once the pieces have flown to it the goal is ticked, and the two moves left turn
            // into specials that fire, each sending a coin to the top bar.
            PlayLevel.WaitFor(h, () => board.state == GameState.BonusTime, 3);
            Assert.True(PlayLevel.Met(h, 0));
            Assert.Contains("image=word_complete", h.Run("show Canvas/TipWord"));
            PlayLevel.WaitFor(h, () => h.Find("Canvas/PanelWin/Content/ButtonQuit") != null, 15);
            Assert.Equal(GameState.GameWin, board.state);
            Assert.Equal(0, board.MoveLeft);
            Assert.True(board.topUI.CointCount >= 12);
            Assert.Equal(board.topUI.CointCount.ToString(), h.Text("Canvas/Top/Coin/Text"));
            Assert.Equal(board.topUI.CointCount.ToString(), h.Text("Canvas/PanelWin/Content/Coin/Text"));

            // The newest level won: the progress goes up and the shown coins are paid. The video
            // doubles the shown coins and pays the difference.
            int shown = board.topUI.CointCount;
            Assert.Equal((2, 500 + shown), (GameDataManager.Instance.LevelProgress, GameDataManager.Instance.CoinCount));
            h.Run("click Canvas/PanelWin/Content/ButtonWatchVideo");
            Assert.Equal((2 * shown).ToString(), h.Text("Canvas/PanelWin/Content/Coin/Text"));
            Assert.Equal(500 + 2 * shown, GameDataManager.Instance.CoinCount);

            h.Run("click Canvas/PanelWin/Content/ButtonQuit", "wait 1");
            Assert.NotNull(Object.FindObjectOfType<LevelSelectSceneController>());
            Assert.Equal(2, LevelLoader.Instance.level);
            Assert.NotNull(UIManager.Instance.GetPanel(UIType.LevelInfo));

            h.Restart();
            Assert.Equal((2, 500 + 2 * shown), (GameDataManager.Instance.LevelProgress, GameDataManager.Instance.CoinCount));
        }
    }

    [Fact]
    public void ARainbowSwapThatMeetsTheGoal_StillEndsOnTheWinPanel_WhenTheGoalCheckRunsWhileItsTrailsFly()
    {
        using (GameHarness h = new GameHarness())
        {
            // The rainbow swapped up makes a line of three of the goal's colour below it, and its
            // trails fly to the other two pieces of that colour.
            Board board = PlayLevel.Start(h, 15, fixtures: "Play");
            PlayLevel.Swipe(h, 22, 17);
            h.Run("wait 0.7");
            Assert.Equal(0, LevelLoader.Instance.gameTargetData[0].amount);
            Assert.NotEmpty(board.dictEffectItem);
            board.checkMissionResultTimer = 2;

            PlayLevel.WaitFor(h, () => h.Find("Canvas/PanelWin/Content/ButtonQuit") != null, 15);
            Assert.DoesNotContain(board.GetListItem(), i => i != null && i.destroyingRainbow);
            Assert.Equal(500 + board.topUI.CointCount, GameDataManager.Instance.CoinCount);
        }
    }

    [Fact]
    public void ShortcutKeys_AddFiveMoves_Shuffle_AndFillTheEnergyBar()
    {
        using (GameHarness h = new GameHarness())
        {
            Board board = PlayLevel.Start(h, 5, fixtures: "Play");
            PlayLevel.Swipe(h, 22, 23);
            h.Run("wait 2", "key UpArrow");
            Assert.Equal(14, board.MoveLeft);
            Assert.Equal("14", h.Text("Canvas/Top/Moves/Text"));

            Item[] before = board.GetListItem().ToArray();
            string word = h.Run("key R", "wait 1", "show Canvas/TipWord");
            Assert.Contains("image=word_shuffing", word);
            h.Run("wait 3");
            Assert.NotEqual(before, board.GetListItem().ToArray());
            Assert.Equal(GameState.None, board.state);

            // A full bar turns a piece into a rainbow.
            Assert.DoesNotContain(board.GetListItem(), i => i != null && i.IsCookieRainbow());
            h.Run("key Space", "wait 3");
            Assert.Single(board.GetListItem(), i => i != null && i.IsCookieRainbow());
        }
    }
}
