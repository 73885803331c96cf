/*
 * Drives the hammer, bomb and same-colour boosters through the GameHarness. Clicking a booster's
 * button arms it, and tapping a board node spends one and clears pieces. The hammer's buy panel
 * trades coins for hammers. Each test starts a level with PlayLevel.Start, then reads the result
 * back from GameDataManager counts, UI objects found by path and the board's items. "wait"
 * commands and PlayLevel.Settle let clears, animations and refills finish before the board is
 * read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BoosterTests
{
    /// <summary>
    /// Path prefixes that get a child name appended for Find, click and the Text reads below.
    /// </summary>
    const string Hammer = "Canvas/Booster/ItemHammer/Content/";
    const string BuyPanel = "Canvas/PanelBuyProps/Content/";

    [Fact]
    public void Hammer_ClearsTheTappedPiece_AndAtZeroShowsTheBuyButton()
    {
        using GameHarness game = new GameHarness();
        // Exactly one hammer owned, so one use must leave the count at zero and bring up the buy
        // button in place of the count.
        GameDataManager.Instance.SingleBoosterCount = 1;
        Board board = PlayLevel.Start(game, 7, 7);
        Node node = board.GetNode(0, 0);
        Item piece = node.item;

        game.Run("click " + Hammer + "ButtonBooster");
        Assert.NotNull(game.Find("Canvas/Booster/ItemHammer/Effect"));
        game.Run("tap " + PlayLevel.Path(node), "wait 0.3");
        // Shortly after the tap a raycast mask panel is up, blocking input while the hammer plays
        // out; the check at the end shows it gone once the board settles.
        Assert.NotNull(UIManager.Instance.GetPanel(UIType.RaycastMask));
        game.Run("wait 1.5");
        PlayLevel.Settle(game);

        // Checked with == rather than Assert.Null, so Unity's Object equality decides whether the
        // hit piece counts as gone; the node itself must already hold a refilled piece.
        Assert.True(piece == null);
        Assert.NotNull(node.item);
        Assert.Null(UIManager.Instance.GetPanel(UIType.RaycastMask));
        // The booster is disarmed after its single use, not left waiting for another tap.
        Assert.Equal((0, BoosterType.None), (GameDataManager.Instance.SingleBoosterCount, Object.FindObjectOfType<Booster>().boosterType));
        Assert.Equal("0", game.Find<Text>(Hammer + "Button/Text").text);
        Assert.NotNull(game.Find(Hammer + "ButtonBuy"));
        Assert.Null(game.Find("Canvas/Booster/ItemHammer/Effect"));
    }

    [Fact]
    public void BuyingHammers_TakesThePrice_KeepsThemAfterRestart_AndTooFewCoinsAsksForTheStore()
    {
        using GameHarness game = new GameHarness();
        GameDataManager.Instance.SingleBoosterCount = 0;
        PlayLevel.Start(game, 7, 7, 0.5f);

        game.Run("click " + Hammer + "ButtonBuy", "wait 1");
        // Worked numbers: a price of 400 against 500 coins leaves 100 coins, and the purchase adds
        // three hammers to none.
        Assert.Equal("400", game.Find<Text>(BuyPanel + "Price/Text").text);
        Assert.Equal("500", game.Find<Text>(BuyPanel + "ButtonCoin/Text").text);
        game.Run("click " + BuyPanel + "ButtonBuy");
        Assert.Equal((100, 3), (GameDataManager.Instance.CoinCount, GameDataManager.Instance.SingleBoosterCount));
        Assert.Equal("3", game.Find<Text>(Hammer + "Button/Text").text);
        // With hammers owned again, the buy button under the hammer is gone and the count shows
        // instead.
        Assert.Null(game.Find(Hammer + "ButtonBuy"));

        // A second buy with 100 coins, below the 400 price, changes neither count and opens the
        // Store panel instead.
        game.Run("click " + BuyPanel + "ButtonBuy");
        Assert.Equal((100, 3), (GameDataManager.Instance.CoinCount, GameDataManager.Instance.SingleBoosterCount));
        Assert.NotNull(UIManager.Instance.GetPanel(UIType.Store));

        game.Run("click " + BuyPanel + "ButtonClose", "wait 1");
        Assert.Null(game.Find("Canvas/PanelBuyProps"));
        // Opened again without a booster, its content shows.
        Object.FindObjectOfType<Booster>().buyPropsUI.Show();
        Assert.Contains("Content alpha=1.00", game.Run("wait 0.7", "show Canvas/PanelBuyProps"));

        // Coins and hammers read after a restart must match what the purchase left, so both are
        // kept across restarts.
        game.Restart();
        Assert.Equal((100, 3), (GameDataManager.Instance.CoinCount, GameDataManager.Instance.SingleBoosterCount));
    }

    [Fact]
    public void Boosters_UnlockOnLevels7_8And16()
    {
        using GameHarness game = new GameHarness();
        // Each string lists the letters of the boosters still locked at that level (H hammer, B
        // bomb, S same colour): all three at 6, then hammer opens at 7, bomb at 8 and same colour
        // at 16.
        foreach ((int level, string locked) in new[] { (6, "HBS"), (7, "BS"), (8, "S"), (16, "") })
        {
            PlayLevel.Start(game, level, 20, 0.1f);
            foreach ((char key, string item) in new[] { ('H', "ItemHammer"), ('B', "ItemBomb"), ('S', "ItemSame") })
            {
                Assert.Equal(locked.Contains(key), game.Find("Canvas/Booster/" + item + "/Content/ImageLock") != null);
            }
        }

        // A locked booster's button does nothing, even with none owned.
        GameDataManager.Instance.SingleBoosterCount = 0;
        PlayLevel.Start(game, 6, 20, 0.1f);
        game.Run("click Canvas/Booster/ItemHammer/Content/ButtonBooster");
        // The locked click neither arms the hammer nor opens the buy panel, although none are
        // owned.
        Assert.Equal(BoosterType.None, Object.FindObjectOfType<Booster>().boosterType);
        Assert.Null(game.Find("Canvas/PanelBuyProps"));
    }

    [Fact]
    public void BombClearsTheArea_AndSameColourEveryPieceOfTheTappedColour()
    {
        using GameHarness game = new GameHarness();
        Board board = PlayLevel.Start(game, 16, 16);
        // Rows and columns 3 to 5 around node (4, 4) give the nine pieces the bomb should clear.
        Node centre = board.GetNode(4, 4);
        List<Item> area = new List<Item>();
        for (int i = 3; i <= 5; i++)
        {
            for (int j = 3; j <= 5; j++)
            {
                area.Add(board.GetNode(i, j).item);
            }
        }
        game.Run("click Canvas/Booster/ItemBomb/Content/ButtonBooster", "tap " + PlayLevel.Path(centre), "wait 1.5");
        Assert.All(area, item => Assert.True(item == null));
        // The bomb count reads 2 right after one use.
        Assert.Equal(2, GameDataManager.Instance.BombBoosterCount);
        PlayLevel.Settle(game);

        // Settled first so the refilled board is still before picking a fruit; its colour's pieces
        // are gathered before the tap, since the tap destroys them.
        Node tapped = board.nodes.Find(n => n.item != null && n.item.IsFruit());
        List<Item> sameColour = board.nodes.ConvertAll(n => n.item).FindAll(item => item != null && item.IsFruit() && item.color == tapped.item.color);
        game.Run("click Canvas/Booster/ItemSame/Content/ButtonBooster", "tap " + PlayLevel.Path(tapped), "wait 2.5");
        // More than three pieces of one colour, so clearing them all shows the booster reached
        // past a single three-piece line.
        Assert.True(sameColour.Count > 3);
        Assert.All(sameColour, item => Assert.True(item == null));
        Assert.Equal(2, GameDataManager.Instance.SameBoosterCount);
    }
}
