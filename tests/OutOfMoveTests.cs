using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// What the play-panel tests share: a level started as the level info panel starts it, and the
// swaps a player would see on the board.
public static class PlayPanelsTest
{
    public static Board Board => Object.FindObjectOfType<Board>();

    // Loads the level and the Play scene the way the level info panel's Play button does, and
    // waits until the goal popup has gone and the board takes swaps.
    public static Board Play(GameHarness game, int level, int progress, int coins = 500, float wait = 3)
    {
        GameDataManager.Instance.LevelProgress = progress;
        GameDataManager.Instance.CoinCount = coins;
        LevelLoader.Instance.LoadLevel(level);
        SceneManager.LoadScene("Play");
        Engine.Step();
        Engine.Run(wait);
        return Board;
    }

    public static string Path(Node node) => "Board/\"" + node.name + "\"";

    // Swipes a pair of neighbours whose swap makes a line of three (of the first goal's colour
    // where there is one), once the board has settled.
    public static void SwipeMatch(GameHarness game)
    {
        Settle(game);
        (Node a, Node b) = FindSwap(Board, LevelLoader.Instance.gameTargetData[0].color);
        game.Run("swipe " + Path(a) + " " + Path(b), "wait 1");
        Settle(game);
    }

    public static void Settle(GameHarness game)
    {
        for (int i = 0; i < 20 && Board.nodes.Exists(n => n.item == null || n.item.dropping || n.item.destroying || n.item.swapping); i++)
        {
            game.Run("wait 0.25");
        }
    }

    public static (Node, Node) FindSwap(Board board, int color)
    {
        (Node, Node) any = (null, null);
        for (int i = 0; i < LevelLoader.Instance.row; i++)
        {
            for (int j = 0; j < LevelLoader.Instance.column; j++)
            {
                Node a = board.GetNode(i, j);
                foreach (Node b in new[] { board.GetNode(i, j + 1), board.GetNode(i + 1, j) })
                {
                    if (!Swappable(a) || !Swappable(b) || a.item.color == b.item.color)
                    {
                        continue;
                    }
                    bool ab = Makes(board, b, a.item.color, a), ba = Makes(board, a, b.item.color, b);
                    if ((ab && a.item.color == color) || (ba && b.item.color == color))
                    {
                        return (a, b);
                    }
                    if ((ab || ba) && any.Item1 == null)
                    {
                        any = (a, b);
                    }
                }
            }
        }
        return any;
    }

    static bool Swappable(Node n) => n != null && n.item != null && n.item.Movable() && n.item.Matchable();

    // Would `color` moved onto `at` (leaving `from`) line up three?
    static bool Makes(Board board, Node at, int color, Node from)
    {
        int Run(int di, int dj)
        {
            int n = 0;
            for (Node x = board.GetNode(at.i + di, at.j + dj); x != null && x != from && x.item != null && x.item.Matchable() && x.item.color == color; x = board.GetNode(x.i + di, x.j + dj))
            {
                n++;
            }
            return n;
        }
        return Run(0, 1) + Run(0, -1) >= 2 || Run(1, 0) + Run(-1, 0) >= 2;
    }
}

public class OutOfMoveTests
{
    const string Panel = "Canvas/PanelOutOfMove";

    static Board RunOutOfMoves(GameHarness game, int coins)
    {
        // Level 6: five moves for thirty of one colour.
        Board board = PlayPanelsTest.Play(game, 6, 6, coins);
        for (int i = 0; i < 5; i++)
        {
            PlayPanelsTest.SwipeMatch(game);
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

        PlayPanelsTest.SwipeMatch(game);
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
        Board board = PlayPanelsTest.Play(game, 6, 6, 2200, 0.5f);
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
        Board board = PlayPanelsTest.Play(game, 5, 5, 1000, 0.5f);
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
        Board board = PlayPanelsTest.Play(game, 6, 6, 500, 0.5f);
        Fail(game, board);
        game.Run("click " + Panel + "/Content/ButtonClose", "wait 1.2");
        Assert.Null(game.Find(Panel));
        Assert.NotNull(game.Find("Canvas/PanelFailed/Content/ButtonQuit"));

        game.Run("click Canvas/PanelFailed/Content/ButtonQuit", "wait 1.5");
        Assert.NotNull(Object.FindObjectOfType<UISelectLevel>());
        Assert.Equal(6, GameDataManager.Instance.LevelProgress);
    }
}
