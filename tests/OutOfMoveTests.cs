/*
 * Checks the out-of-moves panel: continuing for coins gives five moves, each continue costs more,
 * too few coins opens the store, a video continues for free, a timed level shows its own word and
 * gets time back, and closing the panel leads through the fail panel to the map. Fail sets the
 * board's moves to zero and waits, so the board's own check opens the panel; levels come from
 * PlayLevel.Start, sometimes with the Play fixtures.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OutOfMoveTests
{
    const string Panel = "Canvas/PanelOutOfMove";

    [Fact]
    public void OutOfMoves_ContinueForCoins_GivesFiveMovesAndPlayGoesOn()
    {
        using GameHarness game = new GameHarness();
        // 2000 coins is enough for the first continue, at 900.
        GameDataManager.Instance.CoinCount = 2000;
        // One move for thirty of one colour.
        Board board = PlayLevel.Start(game, 2, fixtures: "Play");
        PlayLevel.Swipe(game, 22, 17);
        // The panel only appears after the match has been cleared, so the test waits up to five
        // seconds for it.
        PlayLevel.WaitFor(game, () => game.Find(Panel + "/Content/WordNoMore") != null, 5);
        Assert.Equal((GameState.GameFailed, 0), (board.state, board.MoveLeft));
        Assert.Contains("WordNoMore image=word_no_more_move", game.Run("show " + Panel));
        Assert.Contains("text=\"900\"", game.Run("show " + Panel + "/Content/ButtonBuy"));

        game.Run("click " + Panel + "/Content/ButtonBuy", "wait 0.5");
        Assert.Null(game.Find(Panel));
        // 2000 - 900 = 1100 coins left, five moves given, and the state back to playing.
        Assert.Equal((1100, 5, GameState.None), (GameDataManager.Instance.CoinCount, board.MoveLeft, board.state));
        Assert.Equal("5", game.Find<Text>("Canvas/Top/Moves/Text").text);

        PlayLevel.SwipeMatch(game);
        // One swipe spends one of the five moves.
        Assert.Equal(4, board.MoveLeft);
    }

    // The board's own end check fails the level once the moves are gone.
    static void Fail(GameHarness game, Board board)
    {
        // Setting moves to zero is enough; the wait lets the board find it and open the panel.
        board.MoveLeft = 0;
        game.Run("wait 2.6");
    }

    [Fact]
    public void EachContinueCostsMore_TooFewCoinsAsksForTheStore_AndAVideoContinuesFree()
    {
        using GameHarness game = new GameHarness();
        // 2200 coins pays 900 (1300 left) and then 1200 (100 left), but not the third price, 1500.
        GameDataManager.Instance.CoinCount = 2200;
        Board board = PlayLevel.Start(game, 6, 6, 0.5f);
        foreach ((string price, int left) in new[] { ("900", 1300), ("1200", 100) })
        {
            Fail(game, board);
            Assert.Equal(price, game.Find<Text>(Panel + "/Content/ButtonBuy/Text").text);
            game.Run("click " + Panel + "/Content/ButtonBuy");
            Assert.Equal((left, 5), (GameDataManager.Instance.CoinCount, board.MoveLeft));
        }

        Fail(game, board);
        Assert.Equal("1500", game.Find<Text>(Panel + "/Content/ButtonBuy/Text").text);
        game.Run("click " + Panel + "/Content/ButtonBuy");
        // With too few coins the moves stay at zero, the store opens, and the panel stays up.
        Assert.Equal((100, 0), (GameDataManager.Instance.CoinCount, board.MoveLeft));
        Assert.NotNull(UIManager.Instance.GetPanel(UIType.Store));
        Assert.NotNull(game.Find(Panel));

        // The video continue charges nothing and gives the same five moves.
        game.Run("click " + Panel + "/Content/ButtonVideo");
        Assert.Equal((100, 5, GameState.None), (GameDataManager.Instance.CoinCount, board.MoveLeft, board.state));
        Assert.Null(game.Find(Panel));
    }

    [Fact]
    public void ATimeLevelOutOfTime_ShowsItsWord_AndContinuingGivesTimeBack()
    {
        using GameHarness game = new GameHarness();
        GameDataManager.Instance.CoinCount = 1000;
        // Two seconds of play.
        Board board = PlayLevel.Start(game, 9, fixtures: "Play");
        // The fixture's two seconds run out within the default three-second wait, which stops the
        // timer.
        Assert.Equal((GameState.GameFailed, true), (board.state, board.stopTimer));
        Assert.Contains("WordNoMore image=word_no_more_time", game.Run("show " + Panel));

        game.Run("click " + Panel + "/Content/ButtonBuy", "wait 2");
        // 1000 - 900 = 100 coins left, and the timer runs again.
        Assert.Equal((GameState.None, false, 100), (board.state, board.stopTimer, GameDataManager.Instance.CoinCount));
        // The range allows for frame timing over the two-second wait; the label must show the same
        // whole value.
        Assert.InRange(board.TimeLeft, 12, 14);
        Assert.Equal(board.TimeLeft.ToString(), game.Find<Text>("Canvas/Top/Time/Text").text);
    }

    [Fact]
    public void GivingUp_ShowsTheFailPanel_AndItsQuitGoesToTheMapWithTheProgressAsItWas()
    {
        using GameHarness game = new GameHarness();
        Board board = PlayLevel.Start(game, 6, 6, 0.5f);
        Fail(game, board);
        game.Run("click " + Panel + "/Content/ButtonClose", "wait 1.2");
        Assert.Null(game.Find(Panel));
        Assert.NotNull(game.Find("Canvas/PanelFailed/Content/ButtonQuit"));

        game.Run("click Canvas/PanelFailed/Content/ButtonQuit", "wait 1.5");
        Assert.NotNull(Object.FindObjectOfType<UISelectLevel>());
        // Giving up leaves the saved progress at 6, the value set when the level was started.
        Assert.Equal(6, GameDataManager.Instance.LevelProgress);
    }
}
