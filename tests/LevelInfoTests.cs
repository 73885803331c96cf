/*
 * These tests drive the level info panel through GameHarness commands and check it by reading UI
 * paths under Panel and Items and fields of GameDataManager. Data fields such as LevelProgress,
 * the owned item counts and CoinCount are set before the panel or popup is opened. Tapping an item
 * does one of three things. With none owned it opens the UIBuyGameBeforeItem popup. With some
 * owned it toggles that item in tempData.magicSelectList. Pressing Play starts the Play scene with
 * that list.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelInfoTests
{
    /// <summary>
    /// The panel is found under its instantiated clone name, so each path below depends on this
    /// prefix.
    /// </summary>
    const string Panel = "CanvasUI2/PanelLevelInfo(Clone)/Content/";
    const string Items = Panel + "SpecialItemContainer/";

    // To the map and the first button of a page of the first group (levels 1 and 17).
    static void OpenLevel(GameHarness h, int page)
    {
        h.ToMap();
        h.Run("click Canvas/LevelGroup/Content/LevelGroupItem(Clone)/ImageGroup",
            "click Canvas/SmallLevelGroup/Content/Page" + page + "/ButtonLevelItem(Clone)");
    }

    /// <summary>
    /// Hidden or closed objects are checked with this as a null Find, as in the close check further
    /// down.
    /// </summary>
    static bool Active(GameHarness h, string path) => h.Find(path) != null;

    [Fact]
    public void LevelInfo_ShowsTheLevelAndItsGoals_CloseClosesIt_ASecondTapReopensIt()
    {
        using (GameHarness h = new GameHarness())
        {
            OpenLevel(h, 1);
            Assert.Equal("1", h.Text(Panel + "Text"));
            // One goal: 10 of colour 1, its icon from Prefabs/Cookies/f0.
            Assert.Single(h.Find(Panel + "TargetContainer").GetComponentsInChildren<Text>());
            Assert.Equal("f0", h.Find<Image>(Panel + "TargetContainer/TargetItem(Clone)/Image").sprite.name);
            Assert.Equal("10", h.Text(Panel + "TargetContainer/TargetItem(Clone)/Text"));
            // Level 1 lists no pre-level item: all three stay locked.
            Assert.True(Active(h, Items + "ItemColRow/ImageLock") && Active(h, Items + "ItemSame/ImageLock"));
            Assert.False(Active(h, Items + "ItemBomb/ImageNumber"));

            // The wait lets the panel finish closing before the null check on its root.
            h.Run("click " + Panel + "ButtonClose", "wait 0.6");
            Assert.Null(h.Find("CanvasUI2/PanelLevelInfo(Clone)"));
            // Only the page button is clicked here: the map is still open, so the group step of
            // OpenLevel is not repeated.
            h.Run("click Canvas/SmallLevelGroup/Content/Page1/ButtonLevelItem(Clone)");
            Assert.Equal("1", h.Text(Panel + "Text"));
        }
    }

    [Fact]
    public void ItemWithNoneOwned_BuysThreeWithCoins_ThenIsPicked_AndPlayGetsThePick()
    {
        using (GameHarness h = new GameHarness())
        {
            // Progress 17 makes the first button of page 2 level 17, and zero owned breakers makes
            // the tap open the buy popup instead of picking.
            GameDataManager.Instance.LevelProgress = 17;
            GameDataManager.Instance.GameBeforeItemColRowBreaker = 0;
            OpenLevel(h, 2);
            Assert.Equal("17", h.Text(Panel + "Text"));
            // Level 17's magic_select lists the col/row breaker only.
            Assert.True(Active(h, Items + "ItemColRow/ImageNumber/Image_Plus"));
            Assert.True(Active(h, Items + "ItemBomb/ImageLock"));
            // A tap on the locked bomb picks nothing.
            h.Run("click " + Items + "ItemBomb");
            Assert.Empty(GameDataManager.Instance.tempData.magicSelectList);

            // With none owned the tap only opens the popup, which is why the pick list stays empty
            // here.
            h.Run("click " + Items + "ItemColRow/ImageItem");
            Assert.Empty(GameDataManager.Instance.tempData.magicSelectList);
            Assert.Equal("400", h.Text("UIBuyGameBeforeItem/Content/Price/Text"));
            Assert.Equal("prop_colrow", h.Find<Image>("UIBuyGameBeforeItem/Content/ImageProps").sprite.name);
            h.Run("click UIBuyGameBeforeItem/Content/ButtonBuy");
            Assert.Null(h.Find("UIBuyGameBeforeItem"));
            Assert.Equal("Analytics buy_prop prop_pre_colrow", SDKAgent.LastCall);
            // The 100 coins left here and the 400 price mean 500 coins before the purchase.
            Assert.Equal("100", h.Text("Canvas/Top/Coin/Text"));
            // A purchase adds three, so the plus sign gives way to the count.
            Assert.Equal("3", h.Text(Items + "ItemColRow/ImageNumber/Text"));
            Assert.False(Active(h, Items + "ItemColRow/ImageNumber/Image_Plus"));

            // Now that some are owned, the same tap picks the item and shows its tick.
            h.Run("click " + Items + "ItemColRow/ImageItem");
            Assert.True(Active(h, Items + "ItemColRow/ImageNumber/ImageGou"));
            // A seed that puts the pick on a cell without oil (oil takes the hit and keeps the piece).
            UnityEngine.Random.InitState(7);
            h.Run("click " + Panel + "ButtonPlay");
            Assert.Equal("Analytics level_start 17", SDKAgent.LastCall);
            Assert.Equal("Play", SceneManager.GetActiveScene().name);
            // The col/row breaker is entry 0 in the pick list.
            Assert.Equal(new[] { 0 }, GameDataManager.Instance.tempData.magicSelectList);
            Assert.Equal(17, GameDataManager.Instance.lastPlayedLevelNumber);
            // The pick turns a piece on the board into a row or column breaker.
            h.Run("wait 2.7");
            Assert.Single(PlayLevel.Board.nodes.FindAll(n => n.item != null && (n.item.IsRowBreaker() || n.item.IsColumnBreaker())));

            h.Restart();
            // After the restart 3 bought minus 1 used in the level leaves 2, and the coins stay at
            // 100.
            Assert.Equal((100, 2), (GameDataManager.Instance.CoinCount, GameDataManager.Instance.GameBeforeItemColRowBreaker));
        }
    }

    [Fact]
    public void Rules_Level35UnlocksAll_APickTogglesBack_TooFewCoinsAskForTheStore_AVideoGivesOne()
    {
        using (GameHarness h = new GameHarness())
        {
            // Level 35's magic_select lists nothing, yet from level 35 all three are open.
            h.ToMap();
            // Loading level 35 directly and showing the panel skips the map buttons; the short
            // wait lets the panel build its items.
            LevelLoader.Instance.LoadLevel(35);
            UIManager.Instance.ShowPanel(UIType.LevelInfo);
            h.Run("wait 0.1");
            foreach (string item in new[] { "ItemColRow", "ItemBomb", "ItemSame" })
            {
                Assert.False(Active(h, Items + item + "/ImageLock"));
                Assert.Equal("3", h.Text(Items + item + "/ImageNumber/Text"));
            }

            h.Run("click " + Items + "ItemBomb/ImageItem", "click " + Items + "ItemSame/ImageItem", "click " + Items + "ItemBomb/ImageItem");
            // Bomb, same, bomb: the second bomb tap removes it again, leaving only the same-colour
            // item, entry 2.
            Assert.Equal(new[] { 2 }, GameDataManager.Instance.tempData.magicSelectList);
            Assert.True(Active(h, Items + "ItemBomb/ImageNumber/Text"));
            Assert.False(Active(h, Items + "ItemBomb/ImageNumber/ImageGou"));

            // The bomb costs 500: with 499 coins the store opens over the popup and nothing changes.
            GameDataManager.Instance.GameBeforeItemBombBreaker = 0;
            GameDataManager.Instance.CoinCount = 499;
            h.Run("click " + Items + "ItemBomb/ImageItem", "click UIBuyGameBeforeItem/Content/ButtonBuy");
            Assert.NotNull(UIManager.Instance.GetPanel(UIType.Store));
            // The popup stays open under the store, so its free button can still be pressed next.
            Assert.NotNull(h.Find("UIBuyGameBeforeItem"));
            Assert.Equal((499, 0), (GameDataManager.Instance.CoinCount, GameDataManager.Instance.GameBeforeItemBombBreaker));

            // The free button's video gives one of the item shown.
            h.Run("click UIBuyGameBeforeItem/Content/ButtonFree");
            Assert.Equal("ShowVideo video_buy_pre_item", SDKAgent.LastCall);
            Assert.Null(h.Find("UIBuyGameBeforeItem"));
            // The video adds one bomb and leaves the coins at 499.
            Assert.Equal((499, 1), (GameDataManager.Instance.CoinCount, GameDataManager.Instance.GameBeforeItemBombBreaker));
            Assert.Equal("1", h.Text(Items + "ItemBomb/ImageNumber/Text"));
        }
    }
}
