/*
 * Popup that sells one of three pre-game items for coins, chosen by index 0, 1 or 2. UILevelInfo
 * opens it through Show(int) when that item's count is zero or less. That call sets the sprite,
 * the price and the Free button, and the Buy handler later uses the same index to pick which
 * GameDataManager counter gains 3. Awake wires the buttons, Start registers the instance with
 * UIManager and hides it, and the UI_Refresh message keeps the coin label current.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIBuyGameBeforeItem : MonoBehaviour
{
    /// <summary>
    /// Set by Show(int); it indexes PropSprites and selects both the price and the counter that Buy
    /// raises.
    /// </summary>
    private int currentPropIndex = -1;
    public Sprite[] PropSprites;

    private Button btnClose;
    private Button btnBuy;
    private Button btnFree;
    private Button btnBuyCoin;
    private Image imageProps;

    private Text textCoinCount;
    private Text textPrice;

    private int currentPropPrice;

    private void Awake()
    {
        btnClose = transform.Find ("Content/ButtonClose").GetComponent<Button> ();
        btnClose.onClick.AddListener (() => {
            gameObject.SetActive(false);
        });

        btnFree = transform.Find ("Content/ButtonFree").GetComponent<Button> ();
        btnFree.onClick.AddListener (() => {
            // Video availability is checked again at click time; without a video the tap does
            // nothing and the popup stays open.
            if (AndroidSDKManager.Instance.HasVideo())
            {
                AndroidSDKManager.Instance.Use("video_buy_pre_item");
                AndroidSDKManager.Instance.ShowVideo(true, btnFree);
                Hide();            
            }
        });
        btnFree.interactable = false;

        btnBuy = transform.Find ("Content/ButtonBuy").GetComponent<Button> ();
        btnBuy.onClick.AddListener (() => {
            // Short on coins: the store opens and neither the item counters nor the coin count
            // change.
            if (GameDataManager.Instance.CoinCount < currentPropPrice)
            {
                UIManager.Instance.ShowPanel(UIType.Store);
                return;
            }
            string buyItem = "null";
            if (currentPropIndex == 0)
            {
                // Each purchase adds 3 of the item, and the name passed to BuyProp follows the
                // same index.
                GameDataManager.Instance.GameBeforeItemColRowBreaker += 3;
                buyItem = "prop_pre_colrow";
            }
            else if (currentPropIndex == 1)
            {
                GameDataManager.Instance.GameBeforeItemBombBreaker += 3;
                buyItem = "prop_pre_bomb";
            }
            else if (currentPropIndex == 2)
            {
                GameDataManager.Instance.GameBeforeItemRainbow += 3;
                buyItem = "prop_pre_same";
            }
            GameDataManager.Instance.CoinCount -= currentPropPrice;
            AndroidSDKManager.Instance.BuyProp(buyItem);

            Hide();

        });

        btnBuyCoin = transform.Find ("Content/ButtonCoin/Button").GetComponent<Button> ();
        btnBuyCoin.onClick.AddListener (() => {
            UIManager.Instance.ShowPanel(UIType.Store);
        });
        imageProps = transform.Find("Content/ImageProps").GetComponent<Image>();
        textPrice = transform.Find("Content/Price/Text").GetComponent<Text>();
        textCoinCount = transform.Find ("Content/ButtonCoin/Text").GetComponent<Text> ();
        textCoinCount.text = GameDataManager.Instance.CoinCount.ToString();
    }
    private void Start()
    {
        // Start runs only while the object is active, so it must begin active in the scene.
        // Registering here is what UILevelInfo.Start reads back from UIManager, and the panel then
        // hides itself.
        UIManager.Instance.buyGameBeforeItemUI = this;

        Messenger.AddListener("UI_Refresh", RefreshView);
        this.gameObject.SetActive(false);
    }

    private void RefreshView()
    {
        textCoinCount.text = GameDataManager.Instance.CoinCount.ToString();
    }

    void Update()
    {

    }
    public void Show()
    {
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    public void Show(int i)
    {
        currentPropIndex = i;
        imageProps.sprite = PropSprites[currentPropIndex];
        gameObject.SetActive(true);
               
        // Free is enabled only if a video is available at the moment the popup opens.
        btnFree.interactable = AndroidSDKManager.Instance.HasVideo()? true: false;

        // Index 0 costs 400, 1 costs 500 and any other index 400; e.g. Show(1) displays 500, and a
        // later Buy deducts 500.
        currentPropPrice = (currentPropIndex == 0)? 400 : ((currentPropIndex == 1)? 500 : 400);

        textPrice.text = currentPropPrice.ToString();
    }
}
