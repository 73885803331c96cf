/*
 * These tests cover the coin store, purchases, discount offers and the in-play booster video.
 * EnterMap reloads LevelSelect under a fixed UnityEngine.Random seed, can set the controller's
 * flags from a one-shot sceneLoaded hook, and returns whichever discount panel opened. OffersShown
 * repeats that over 30 seeds to collect the set of offers a given progress and spending can
 * produce. Purchases only credit anything once SDKAgent.TestBillingPaid is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// The prefix ends in a slash so child names can be appended directly.
    /// </summary>
    const string Store = "CanvasUI2/PanelStore(Clone)/Content/";
    /// <summary>
    /// Array.Find returns the first entry in this order whose panel is open, so if two were open
    /// only the earlier one would be reported.
    /// </summary>
    static readonly UIType[] Offers = { UIType.Discount0099, UIType.Discount0499, UIType.Discount1999, UIType.Discount4999, UIType.Discount9999 };

    // Enters the map again under the given seed (the controller's odds come from UnityEngine.Random);
    // the flag setter runs where UIWin and UIPause set theirs, before the controller's Start.
    static UIType EnterMap(GameHarness h, int seed, Action<LevelSelectSceneController> flag = null)
    {
        // The hook starts as null so the lambda can name itself and unsubscribe on the first load;
        // later loads in the same test then never rerun an old flag setter.
        UnityAction<Scene, LoadSceneMode> hook = null;
        hook = (scene, mode) =>
        {
            SceneManager.sceneLoaded -= hook;
            flag?.Invoke(UnityEngine.Object.FindObjectOfType<LevelSelectSceneController>());
        };
        SceneManager.sceneLoaded += hook;
        // The seed is set before LoadScene so the controller's Start draws its odds from it.
        UnityEngine.Random.InitState(seed);
        SceneManager.LoadScene("LevelSelect");
        // The short wait lets the scene load and the controller's Start run before the panels are
        // checked.
        h.Run("wait 0.05");
        // When no offer panel is open, Array.Find yields the enum's default value.
        return Array.Find(Offers, t => UIManager.Instance.GetPanel(t) != null);
    }

    static HashSet<UIType> OffersShown(GameHarness h, int progress, float paid)
    {
        GameDataManager.Instance.LevelProgress = progress;
        GameDataManager.Instance.TotalPayMoney = paid;
        HashSet<UIType> shown = new HashSet<UIType>();
        // The result is the union over these 30 draws, not a frequency.
        for (int seed = 0; seed < 30; seed++)
        {
            UIType offer = EnterMap(h, seed);
            if (offer != UIType.None)
            {
                shown.Add(offer);
            }
        }
        return shown;
    }

    [Fact]
    public void Store_OpensFromTheCoinButton_AnUnpaidPackChangesNothing_CloseRemovesIt_FreeCoinsAreKept()
    {
        using (GameHarness h = new GameHarness())
        {
            h.ToMap();
            h.Run("click Canvas/Top/Coin/Button");
            // A fresh save starts with 500 coins.
            Assert.Equal("500", h.Text(Store + "GameObject/Text"));
            h.Run("click " + Store + "Coin1000/Button");
            Assert.Equal("Pay coin_1000", SDKAgent.LastCall);
            // An unpaid Pay call is recorded by the SDK agent but leaves both the coins and the
            // spending at their start values.
            Assert.Equal((500, 0f), (GameDataManager.Instance.CoinCount, GameDataManager.Instance.TotalPayMoney));

            // The store's video and the map's free-coins button each give 30.
            h.Run("click " + Store + "NoAds/Button");
            // The video adds 30: 500 + 30 = 530.
            Assert.Equal("530", h.Text(Store + "GameObject/Text"));
            h.Run("click " + Store + "ButtonClose");
            Assert.Null(h.Find("CanvasUI2/PanelStore(Clone)"));
            Assert.Null(UIManager.Instance.GetPanel(UIType.Store));
            h.Run("click Canvas/Top/ButtonFreeCoin");
            Assert.Equal("ShowVideo video_main", SDKAgent.LastCall);
            // The map's button adds another 30: 530 + 30 = 560.
            Assert.Equal("560", h.Text("Canvas/Top/Coin/Text"));
            // The pickup pays once, though it stays a while.
            UnityEngine.Object.FindObjectOfType<FreeCoinItem>().GetFreeCoin();
            // A second call to the pickup after it has paid leaves 560.
            Assert.Equal(560, GameDataManager.Instance.CoinCount);

            h.Restart();
            Assert.Equal(560, GameDataManager.Instance.CoinCount);
        }
    }

    [Fact]
    public void PaidPurchases_CreditThePackAndTheSpending_UnpaidOnesCreditNothing()
    {
        using (GameHarness h = new GameHarness())
        {
            h.ToMap();
            GameDataManager data = GameDataManager.Instance;
            UIManager.Instance.ShowPanel(UIType.Discount0099);
            h.Run("click CanvasUI2/PanelDiscount0099(Clone)/Content/ButtonBuy");
            Assert.Equal("Pay discount_0099", SDKAgent.LastCall);
            // The buy button stays interactable after an unpaid attempt, so it can be tried again.
            Assert.True(h.Find<Button>("CanvasUI2/PanelDiscount0099(Clone)/Content/ButtonBuy").interactable);
            Assert.Equal((500, 3, 3, 0f), (data.CoinCount, data.BombBoosterCount, data.GameBeforeItemRainbow, data.TotalPayMoney));

            SDKAgent.TestBillingPaid = true;
            h.Run("click CanvasUI2/PanelDiscount0099(Clone)/Content/ButtonBuy");
            // The paid 0.99 pack adds 1200 coins (500 to 1700) and brings every booster and
            // pre-game item count to 4.
            Assert.Equal((1700, 4, 4, 4, 4, 4, 4), (data.CoinCount, data.SingleBoosterCount, data.BombBoosterCount, data.SameBoosterCount,
                data.GameBeforeItemColRowBreaker, data.GameBeforeItemBombBreaker, data.GameBeforeItemRainbow));
            h.Run("click Canvas/Top/Coin/Button", "click " + Store + "Coin6000/Button");
            // The 6000 pack: 1700 + 6000 = 7700, shown in the store and the map's top bar.
            Assert.Equal("7700", h.Text(Store + "GameObject/Text"));
            Assert.Equal("7700", h.Text("Canvas/Top/Coin/Text"));
            // Spending is the sum of both prices, compared to three decimals.
            Assert.Equal(0.99f + 4.99f, data.TotalPayMoney, 3);
        }
    }

    [Fact]
    public void Offers_ShowPastProgress7_ChosenByProgressAndSpending()
    {
        using (GameHarness h = new GameHarness())
        {
            h.ToMap();
            // At progress 7 no seed shows an offer; at 8 only the two cheapest appear; progress
            // 30, or any spending at 8, switches to the three middle offers, and Discount9999
            // appears in none of these cases.
            Assert.Empty(OffersShown(h, 7, 0));
            Assert.Equal(new HashSet<UIType> { UIType.Discount0099, UIType.Discount0499 }, OffersShown(h, 8, 0));
            HashSet<UIType> big = new HashSet<UIType> { UIType.Discount0499, UIType.Discount1999, UIType.Discount4999 };
            Assert.Equal(big, OffersShown(h, 30, 0));
            Assert.Equal(big, OffersShown(h, 8, 0.99f));
        }
    }

    [Fact]
    public void AnOfferBeforeTheNextLevelOrAReplay_ItsCloseGoesOnToTheLevelInfo()
    {
        using (GameHarness h = new GameHarness())
        {
            GameDataManager.Instance.LevelProgress = 10;
            h.ToMap();
            foreach (bool win in new[] { true, false })
            {
                UIType offer = UIType.None;
                // Seeds are tried from 0 until one opens an offer; the loop has no upper bound.
                for (int seed = 0; offer == UIType.None; seed++)
                {
                    LevelLoader.Instance.LoadLevel(9);
                    // A win sets the controller's win flag; a loss sets onReplay instead.
                    offer = EnterMap(h, seed, c => { c.win = win; c.onReplay = !win; });
                }
                // While the offer is open, the level info panel is held back.
                Assert.Null(UIManager.Instance.GetPanel(UIType.LevelInfo));
                h.Run("click CanvasUI2/Panel" + offer + "(Clone)/Content/ButtonClose", "wait 0.4");
                Assert.Null(UIManager.Instance.GetPanel(offer));
                Assert.NotNull(UIManager.Instance.GetPanel(UIType.LevelInfo));
                // After a win the next level, 10, is offered; after a replay level 9 is kept.
                Assert.Equal(win ? 10 : 9, LevelLoader.Instance.level);
            }
        }
    }

    [Fact]
    public void VideoInPlay_TheBoosterOneGivesABooster()
    {
        using (GameHarness h = new GameHarness())
        {
            PlayLevel.Start(h, 1, wait: 0.1f);
            GameDataManager data = GameDataManager.Instance;

            UnityEngine.Object.FindObjectOfType<Booster>().buyPropsUI.Show(BoosterType.BombDestroy);
            h.Run("click Canvas/PanelBuyProps/Content/ButtonFree");
            Assert.Equal("ShowVideo video_buy_prop", SDKAgent.LastCall);
            // Only the bomb count rises, 3 to 4; coins stay at 500.
            Assert.Equal((3, 4, 3, 500), (data.SingleBoosterCount, data.BombBoosterCount, data.SameBoosterCount, data.CoinCount));
        }
    }
}
