using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's side of the native ads, billing and analytics SDK (SDKAgent). Calls go out to it;
/// its answers come back through OnNativeMessage, where purchases and video rewards are paid.
/// </summary>
public class AndroidSDKManager : MonoBehaviour
{
    public static AndroidSDKManager Instance;

    /// <summary>
    /// What a product gives: coins, and a count of each booster and of each pre-level item.
    /// </summary>
    class Product
    {
        public float price;
        public int coins;
        public int boosters;
        public int preItems;

        public Product(float price, int coins, int boosters, int preItems)
        {
            this.price = price;
            this.coins = coins;
            this.boosters = boosters;
            this.preItems = preItems;
        }
    }

    /// <summary>
    /// Store coin packs (UIStoreItem.itemName) and discount packs (UIDiscount.discountPackID).
    /// </summary>
    static readonly Dictionary<string, Product> products = new Dictionary<string, Product>
    {
        { "coin_1000", new Product(0.99f, 1000, 0, 0) },
        { "coin_6000", new Product(4.99f, 6000, 0, 0) },
        { "coin_15000", new Product(9.99f, 15000, 0, 0) },
        { "discount_0099", new Product(0.99f, 1200, 1, 1) },
        { "discount_0499", new Product(4.99f, 6000, 3, 3) },
        { "discount_1999", new Product(19.99f, 26000, 10, 10) },
        { "discount_4999", new Product(49.99f, 70000, 25, 25) },
        { "discount_9999", new Product(99.99f, 150000, 50, 50) },
    };

    /// <summary>
    /// The placement named by the last Use; a video shown after it pays that placement's reward.
    /// </summary>
    string lastUse = string.Empty;
    bool videoReward;
    Button videoButton;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
            SDKAgent.MessageReceiver = OnNativeMessage;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void OnNativeMessage(string method, string message)
    {
        switch (method)
        {
            case "OnPaySuccess":
                OnPaySuccess(message);
                break;
            case "OnPayFailed":
                OnPayFailed(message);
                break;
            case "OnVideoRewarded":
                OnVideoRewarded(message);
                break;
            case "OnBackPressed":
                OnBackPressed();
                break;
        }
    }

    public void Buy(string productId)
    {
        SDKAgent.Pay(productId);
    }

    void OnPaySuccess(string productId)
    {
        Product product;
        if (!products.TryGetValue(productId, out product))
        {
            return;
        }
        GameDataManager data = GameDataManager.Instance;
        data.CoinCount += product.coins;
        data.SingleBoosterCount += product.boosters;
        data.BombBoosterCount += product.boosters;
        data.SameBoosterCount += product.boosters;
        data.GameBeforeItemColRowBreaker += product.preItems;
        data.GameBeforeItemBombBreaker += product.preItems;
        data.GameBeforeItemRainbow += product.preItems;
        data.TotalPayMoney += product.price;
    }

    /// <summary>
    /// Nothing is credited; the discount panel that asked gets its buy button back.
    /// </summary>
    void OnPayFailed(string productId)
    {
        UIDiscount discount = FindObjectOfType<UIDiscount>();
        if (discount != null && discount.discountPackID == productId)
        {
            discount.transform.Find("Content/ButtonBuy").GetComponent<Button>().interactable = true;
        }
    }

    public bool HasVideo()
    {
        return SDKAgent.HasVideo();
    }

    public void Use(string key)
    {
        lastUse = key;
        SDKAgent.Analytics("use", key);
    }

    public void BuyProp(string key)
    {
        SDKAgent.Analytics("buy_prop", key);
    }

    /// <summary>
    /// With reward false the caller pays the reward itself.
    /// </summary>
    public void ShowVideo(bool reward, Button button)
    {
        videoReward = reward;
        videoButton = button;
        SDKAgent.ShowVideo(lastUse);
    }

    void OnVideoRewarded(string placement)
    {
        if (videoReward && videoButton != null)
        {
            PayVideoReward(placement, videoButton);
        }
        videoReward = false;
        if (videoButton != null)
        {
            videoButton.interactable = HasVideo();
        }
    }

    /// <summary>
    /// Free coins through the FreeCoinItem animation; one of the item or booster that the buy
    /// panel (the button's Content parent) is showing.
    /// </summary>
    void PayVideoReward(string placement, Button button)
    {
        Transform panel;
        switch (placement)
        {
            case Configure.USE_VIDEO_MAIN:
            case Configure.USE_VIDEO_STORE:
                GameObject anim = Instantiate(ResMgr.GetInstance().LoadAssetSync(Configure.AnimFreeCoin) as GameObject, button.transform);
                anim.GetComponent<FreeCoinItem>().GetFreeCoin();
                break;
            case Configure.USE_VIDEO_BUY_PRE_ITEM:
                panel = button.transform.parent.parent;
                UIBuyGameBeforeItem buyItem = panel.GetComponent<UIBuyGameBeforeItem>();
                Sprite itemSprite = panel.Find("Content/ImageProps").GetComponent<Image>().sprite;
                int index = System.Array.IndexOf(buyItem.PropSprites, itemSprite);
                if (index == 0)
                {
                    GameDataManager.Instance.GameBeforeItemColRowBreaker++;
                }
                else if (index == 1)
                {
                    GameDataManager.Instance.GameBeforeItemBombBreaker++;
                }
                else if (index == 2)
                {
                    GameDataManager.Instance.GameBeforeItemRainbow++;
                }
                break;
            case Configure.USE_VIDEO_BUY_PROP:
                panel = button.transform.parent.parent;
                UIBuyProps buyProps = panel.GetComponent<UIBuyProps>();
                Sprite boosterSprite = buyProps.imageBooster.sprite;
                if (boosterSprite == buyProps.spriteSingleBooster)
                {
                    GameDataManager.Instance.SingleBoosterCount++;
                }
                else if (boosterSprite == buyProps.spriteBombBooster)
                {
                    GameDataManager.Instance.BombBoosterCount++;
                }
                else
                {
                    GameDataManager.Instance.SameBoosterCount++;
                }
                break;
        }
    }

    public void Call(string method)
    {
        SDKAgent.Call(method);
    }

    /// <summary>
    /// The back press handed back by the native side opens the quit dialog; the splash does not
    /// ask again while it is open.
    /// </summary>
    void OnBackPressed()
    {
        UIManager.Instance.ShowPanel(UIType.QuitGame);
        GameObject panel = UIManager.Instance.GetPanel(UIType.QuitGame);
        UISplash splash = FindObjectOfType<UISplash>();
        if (panel == null || splash == null)
        {
            return;
        }
        splash.quitNativeDialogShowing = true;
        panel.GetComponent<BaseUIPanel>().OnDestroyedEvent += () =>
        {
            if (splash != null)
            {
                splash.quitNativeDialogShowing = false;
            }
        };
    }

    public void ShowBanner()
    {
        SDKAgent.ShowBanner();
    }

    public void ShowNative()
    {
        SDKAgent.ShowNative();
    }

    public void HideNative()
    {
        SDKAgent.HideNative();
    }

    public void ShowInterstitial(string page)
    {
        SDKAgent.ShowInterstitial(page);
    }

    public void HideInterstitial()
    {
        SDKAgent.HideInterstitial();
    }

    public void AnalyticsLevelStart(int level)
    {
        SDKAgent.Analytics("level_start", level.ToString());
    }

    public void AnalyticsLevelFinish(int level)
    {
        SDKAgent.Analytics("level_finish", level.ToString());
    }

    public void AnalyticsLevelFailed(int level)
    {
        SDKAgent.Analytics("level_failed", level.ToString());
    }
}
