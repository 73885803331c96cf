using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The board built from a level, and the rules play rests on, on the small levels of
// tests/Fixtures/Play (cells numbered row by row from the top left, "Node 0" to "Node 24").
public class BoardTests
{
    static int Count(string screen, string pattern) => Regex.Matches(screen, pattern, RegexOptions.Multiline).Count;

    static Item ItemAt(Board board, int node) => board.nodes[node].item;

    [Fact]
    public void ALevelUsingEveryLayer_PutsEachOnTheBoard_AndAClearedCellShowsItsHiddenPiece()
    {
        using (GameHarness h = new GameHarness())
        {
            // The level data tests' level that uses every key.
            Board board = PlayLevel.Start(h, 1, 5, fixtures: "");
            string screen = h.Run("show Board");
            Assert.Equal(81, Count(screen, "^  \"Node \\d+\"$"));
            Assert.Equal(79, Count(screen, "^    \"Item "));
            string[] layers =
            {
                "Item Stone1Layer", "Item StoneOil", "Item Monster", "Item Chocolate", "Item Coconut1Layer", "Item Cat2",
                "Item CookieRainbow", "Item Cookie1RowBreaker", "Item Cookie1ColumnBreaker", "Item Cookie4BombBreaker",
                "Item Butterfly5", "Item Egg3", "Item MoveStaticStone3", "Item Timebomb", "num sprite=num7", "Item Factory",
                "Item HardStone", "Item FireflyBox", "moveoil1", "footcloth(Clone)", "jellybear(Clone)", "map_bar_d0(Clone)",
                "effect_chuansongmen(Clone)", "effect_chuansongmen1(Clone)", "map_exit", "Oil sprite=Oil1", "Oil sprite=Oil2",
                "Lock sprite=lock1", "Lock sprite=lock2", "Jelly sprite=jelly2",
            };
            foreach (string layer in layers)
            {
                Assert.Contains(layer, screen);
            }
            // Ten jellies, less the one under the road, whose four cells turn at its corners.
            Assert.Equal(8, Count(screen, "Jelly sprite=jelly1"));
            Assert.Equal(4, Count(screen, "^ +map_road_angle"));
            Assert.Equal("118", h.Find<UnityEngine.UI.Text>("Canvas/Top/Time/Text").text);

            // The stone on row 2 hides a rainbow.
            ItemAt(board, 11).Destroy(false, true);
            h.Run("wait 1");
            Assert.Equal(ItemType.CookieRainbow, ItemAt(board, 11).type);
        }
    }

    [Fact]
    public void FourFiveAndLShapes_MakeABreakerARainbowAndABomb_AndAMatchedBreakerClearsItsRow()
    {
        using (GameHarness h = new GameHarness())
        {
            Board board = PlayLevel.Start(h, 2, fixtures: "Play");
            PlayLevel.Swipe(h, 22, 17);
            h.Run("wait 0.5");
            Assert.Equal(ItemType.Cookie1ColumnBreaker, ItemAt(board, 22).type);

            board = PlayLevel.Start(h, 3, fixtures: "Play");
            PlayLevel.Swipe(h, 22, 17);
            h.Run("wait 0.5");
            Assert.Equal(ItemType.CookieRainbow, ItemAt(board, 22).type);

            board = PlayLevel.Start(h, 4, fixtures: "Play");
            PlayLevel.Swipe(h, 17, 18);
            h.Run("wait 0.5");
            Assert.Equal(ItemType.Cookie1BombBreaker, ItemAt(board, 17).type);

            // The row breaker from the level's tools is swapped into a line of its colour.
            board = PlayLevel.Start(h, 5, fixtures: "Play");
            Item[] row = Enumerable.Range(20, 5).Select(n => ItemAt(board, n)).ToArray();
            Assert.Equal(ItemType.Cookie1RowBreaker, row[3].type);
            PlayLevel.Swipe(h, 22, 23);
            h.Run("wait 1.5");
            Assert.All(row, item => Assert.True(item == null));
            Assert.All(Enumerable.Range(0, 25), n => Assert.NotNull(ItemAt(board, n)));
        }
    }

    [Fact]
    public void ASwipeWithoutAMatch_GoesBack_WhileAMatch_DropsTheColumnsRefillsAndCountsTheGoal()
    {
        using (GameHarness h = new GameHarness())
        {
            Board board = PlayLevel.Start(h, 1, fixtures: "Play");
            Item first = ItemAt(board, 0), second = ItemAt(board, 1);
            PlayLevel.Swipe(h, 0, 1);
            h.Run("wait 1");
            Assert.Equal((first, second, 3), (ItemAt(board, 0), ItemAt(board, 1), board.MoveLeft));
            Assert.Equal((Vector2)board.nodes[0].transform.position, (Vector2)first.transform.position);

            Item[] column = { ItemAt(board, 2), ItemAt(board, 7), ItemAt(board, 12), ItemAt(board, 17) };
            PlayLevel.Swipe(h, 22, 23);
            h.Run("wait 1.5");
            Assert.Equal(column, new[] { ItemAt(board, 7), ItemAt(board, 12), ItemAt(board, 17), ItemAt(board, 22) });
            Assert.DoesNotContain(ItemAt(board, 2), column);
            Assert.All(board.nodes, node => Assert.Equal((Vector2)node.transform.position, (Vector2)node.item.transform.position));
            Assert.Equal(2, board.MoveLeft);
            Assert.Equal("0", PlayLevel.Goal(h, 0));
        }
    }

    [Fact]
    public void Blockers_OilLockJellyAndStoneClear_ABarStopsASwap_ChocolateSpreads_AndACatLeavesAtTheExit()
    {
        using (GameHarness h = new GameHarness())
        {
            // Oil, a lock and jelly under the three matched pieces, a stone beside them.
            Board board = PlayLevel.Start(h, 6, fixtures: "Play");
            Assert.Equal(4, LevelLoader.Instance.gameTargetData.Count);
            PlayLevel.Swipe(h, 22, 23);
            PlayLevel.WaitFor(h, () => PlayLevel.Met(h, 0) && PlayLevel.Met(h, 1) && PlayLevel.Met(h, 2) && PlayLevel.Met(h, 3), 4);
            Assert.All(LevelLoader.Instance.gameTargetData, target => Assert.Equal(0, target.amount));
            Assert.True(board.nodes[20].oil == null && board.nodes[21].lockScript == null && board.nodes[22].jelly == null);

            board = PlayLevel.Start(h, 7, fixtures: "Play");
            PlayLevel.Swipe(h, 22, 17);
            h.Run("wait 1");
            Assert.Equal(10, board.MoveLeft);
            Assert.Single(board.GetListItem(), item => item.IsChocolate());

            // The match brings the cat down to the bottom row, where it is collected; nothing
            // broke the chocolate, so it spreads.
            PlayLevel.Swipe(h, 22, 23);
            PlayLevel.WaitFor(h, () => board.GetListItem().Count(item => item != null && item.IsChocolate()) == 2, 2);
            PlayLevel.WaitFor(h, () => PlayLevel.Met(h, 0), 2);
            Assert.DoesNotContain(board.GetListItem(), item => item != null && item.IsCollectable());
        }
    }

    // Running out of moves or time is OutOfMoveTests' part.
    [Fact]
    public void ATimeBombGoingOff_OpensTheOutOfMovesPanel()
    {
        using (GameHarness h = new GameHarness())
        {
            // The time bomb on the top left goes off at the first move.
            Board board = PlayLevel.Start(h, 8, fixtures: "Play");
            PlayLevel.Swipe(h, 22, 23);
            PlayLevel.WaitFor(h, () => h.Find("Canvas/PanelOutOfMove/Content/WordNoMore") != null, 3);
            Assert.Equal((GameState.GameFailed, 9), (board.state, board.MoveLeft));
        }
    }

    // Two lines from one swap, only the one in column 3 on the cloth: the cloth spreads over that
    // line alone, and the goal counts the cells still bare; also when the swapped piece is a
    // column breaker, whose swap is resolved on its own path.
    [Fact]
    public void FootclothSpreadsOnlyOverAMatchedLineThatTouchesIt()
    {
        using (GameHarness h = new GameHarness())
        {
            foreach (int level in new[] { 10, 11 })
            {
                Board board = PlayLevel.Start(h, level, fixtures: "Play");
                GameTarget cloth = LevelLoader.Instance.gameTargetData.Find(t => t.type == TargetType.Footcloth);
                Assert.Equal(24, cloth.amount);
                PlayLevel.Swipe(h, 22, 23);
                h.Run("wait 1");
                Assert.All(new[] { 13, 18, 23 }, n => Assert.NotNull(board.nodes[n].footcloth));
                Assert.All(new[] { 20, 21, 22 }, n => Assert.Null(board.nodes[n].footcloth));
                Assert.Equal(25 - board.nodes.Count(n => n.footcloth != null), cloth.amount);
            }
        }
    }

    // The clock runs out while the conveyor turns; once the player buys more time, a match
    // clears as before and hands the board back (boosters need it unlocked).
    [Fact]
    public void TimeRunningOutDuringTheConveyorMove_LeavesTheBoardPlayableAfterContinuing()
    {
        using (GameHarness h = new GameHarness())
        {
            GameDataManager.Instance.CoinCount = 1000;
            Board board = PlayLevel.Start(h, 12, fixtures: "Play");
            PlayLevel.Swipe(h, 22, 23);
            PlayLevel.WaitFor(h, () => h.Find("Canvas/PanelOutOfMove/Content/ButtonBuy") != null, 3);
            h.Run("wait 1", "click Canvas/PanelOutOfMove/Content/ButtonBuy");
            Assert.Equal((GameState.None, 0), (board.state, board.matchCount));
            PlayLevel.SwipeMatch(h);
            PlayLevel.WaitFor(h, () => !board.swapLock, 3);
        }
    }

    // A full energy bar (key Space) with only breakers on the board finds no cookie to turn into
    // a rainbow: its marker goes, and the board still clears and refills.
    [Fact]
    public void AFullEnergyBarWithNoCookieOnTheBoard_LeavesTheBoardPlaying()
    {
        using (GameHarness h = new GameHarness())
        {
            Board board = PlayLevel.Start(h, 13, fixtures: "Play");
            h.Run("key Space", "wait 2");
            Assert.Null(h.Find("target_same(Clone)"));
            PlayLevel.Swipe(h, 0, 1);
            h.Run("wait 3");
            Assert.All(board.nodes, node => Assert.Equal((Vector2)node.transform.position, (Vector2)node.item.transform.position));
        }
    }

    // The row breaker of the cookie goal's colour counts for the line goal after it; the cookie
    // sprite made for it first does not stay on the board.
    [Fact]
    public void ABreakerTakenByALaterLineGoal_LeavesNoCookieSpriteBehind()
    {
        using (GameHarness h = new GameHarness())
        {
            Board board = PlayLevel.Start(h, 14, fixtures: "Play");
            PlayLevel.Swipe(h, 22, 23);
            h.Run("wait 2");
            Assert.Equal((28, 0), (LevelLoader.Instance.gameTargetData[0].amount, LevelLoader.Instance.gameTargetData[1].amount));
            Assert.DoesNotContain(board.GetComponentsInChildren<SpriteRenderer>(), sprite => sprite.name == "f0");
        }
    }
}
