using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OutOfMoveTests
{
    const string Panel = "Canvas/PanelOutOfMove";

    static Board RunOutOfMoves(GameHarness game, int coins)
    {
        // Level 6: five moves for thirty of one colour.
        GameDataManager.Instance.CoinCount = coins;
        Board board = PlayLevel.Start(game, 6, 6);
        for (int i = 0; i < 5; i++)
        {
            PlayLevel.SwipeMatch(game);
        }
        game.Run("wait 3");
        return board;
    }

    [Fact]
    public void OutOfMoves_ContinueForCoins_GivesFiveMovesAndPlayGoesOn()
    {
        using GameHarness game = new GameHarness();
        Board board = RunOutOfMoves(game, 2000);
        Assert.True(board.state == GameState.GameFailed, "moves " + board.MoveLeft + " " + game.Run("show Canvas"));
        Assert.Contains("WordNoMore image=word_no_more_move", game.Run("show " + Panel));
        Assert.Contains("text=\"900\"", game.Run("show " + Panel + "/Content/ButtonBuy"));

        game.Run("click " + Panel + "/Content/ButtonBuy", "wait 0.5");
        Assert.Null(game.Find(Panel));
        Assert.Equal((1100, 5, GameState.None), (GameDataManager.Instance.CoinCount, board.MoveLeft, board.state));
        Assert.Equal("5", game.Find<Text>("Canvas/Top/Moves/Text").text);

        PlayLevel.SwipeMatch(game);
        Assert.Equal(4, board.MoveLeft);
    }

    // The board's own end check fails the level once the moves are gone.
    static void Fail(GameHarness game, Board board)
    {
        board.MoveLeft = 0;
        game.Run("wait 2.6");
    }

    [Fact]
    public void EachContinueCostsMore_TooFewCoinsAsksForTheStore_AndAVideoContinuesFree()
    {
        using GameHarness game = new GameHarness();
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
        Assert.Equal((100, 0), (GameDataManager.Instance.CoinCount, board.MoveLeft));
        Assert.NotNull(UIManager.Instance.GetPanel(UIType.Store));
        Assert.NotNull(game.Find(Panel));

        game.Run("click " + Panel + "/Content/ButtonVideo");
        Assert.Equal((100, 5, GameState.None), (GameDataManager.Instance.CoinCount, board.MoveLeft, board.state));
        Assert.Null(game.Find(Panel));
    }

    [Fact]
    public void ATimeLevelOutOfTime_ShowsItsWord_AndContinuingGivesTimeBack()
    {
        using GameHarness game = new GameHarness();
        GameDataManager.Instance.CoinCount = 1000;
        Board board = PlayLevel.Start(game, 5, 5, 0.5f);
        board.TimeLeft = 2;
        game.Run("wait 2.5");
        Assert.Equal((GameState.GameFailed, true), (board.state, board.stopTimer));
        Assert.Contains("WordNoMore image=word_no_more_time", game.Run("show " + Panel));

        game.Run("click " + Panel + "/Content/ButtonBuy", "wait 2");
        Assert.Equal((GameState.None, false, 100), (board.state, board.stopTimer, GameDataManager.Instance.CoinCount));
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
        Assert.Equal(6, GameDataManager.Instance.LevelProgress);
    }
}
