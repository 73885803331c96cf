/*
 * Popup that sells a booster pack for coins or offers it for a rewarded video. Show(BoosterType)
 * records the type, picks its sprite, asks Price.GetMagicPrice for the cost, fades the background
 * image up to 0.75 alpha and slides the Content child from StartPos to EndPos. OnBuy charges that
 * price, adds 3 to the matching GameDataManager counter, replays fxBuy and refreshes both this
 * coin label and the linked Booster view. OnClose runs the slide and fade in reverse and
 * deactivates the object when the background fade ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBuyProps : MonoBehaviour
{
    public ParticleSystem fxBuy;

    private Button btnClose;
    private Button btnQuit;
    private Button btnReplay;
    private Button btnBuy;
    private Button btnFree;
    private Button btnBuyCoin;

    public Booster boosterUI;

    public Sprite spriteSingleBooster;
    public Sprite spriteBombBooster;
    public Sprite spriteSameBooster;

    public Image imageBooster;

    public Text txtCoinCount;
    public Text textMagicPrice;

    public UIFailed failedUI;
    /// <summary>
    /// Content child; Show and OnClose animate its local position and its CanvasGroup alpha.
    /// </summary>
    GameObject contentGo;

    /// <summary>
    /// Local positions read from the StartPos and EndPos children; Content slides on Y between
    /// them.
    /// </summary>
    Transform startPosTrans;
    Transform endPosTrans;

    BoosterType currentBoosterType;

    int currentBoosterPrice;

    void Awake()
    {
        contentGo = transform.Find ("Content").gameObject;
        // Show and OnClose fade Content through GetComponent<CanvasGroup>, so one is added if the
        // prefab lacks it.
        if( contentGo.GetComponent<CanvasGroup> () == null)
        {
            contentGo.AddComponent<CanvasGroup> ();
        }

        startPosTrans = transform.Find ("StartPos").transform;
        endPosTrans = transform.Find ("EndPos").transform;

        btnClose = transform.Find ("Content/ButtonClose").GetComponent<Button> ();
        btnClose.onClick.AddListener (() => {
            OnClose();
        });

        btnBuy = transform.Find ("Content/ButtonBuy").GetComponent<Button> ();
        btnBuy.onClick.AddListener (() => {
            OnBuy();
        });

        btnFree = transform.Find ("Content/ButtonFree").GetComponent<Button> ();
        btnFree.onClick.AddListener (() => {
            OnFree();
        });
        btnFree.interactable = false;

        btnBuyCoin = transform.Find ("Content/ButtonCoin/Button").GetComponent<Button> ();
        btnBuyCoin.onClick.AddListener (() => {
            UIManager.Instance.ShowPanel(UIType.Store);
        });

        // The buy effect stays hidden until the first purchase.
        fxBuy.gameObject.SetActive (false);


        RefreshView ();
    }

    private void OnFree()
    {
        // Nothing happens unless a video is available; the Free button's interactable state was
        // set in Show(BoosterType).
        if (AndroidSDKManager.Instance.HasVideo())
        {
            boosterUI.RefreshView();
            RefreshView();
            AndroidSDKManager.Instance.Use("video_buy_prop");
            AndroidSDKManager.Instance.ShowVideo(true, btnFree);    
        }
    }

    private void OnBuy()
    {
        // The sound plays before the coin check, so it also plays when the store opens instead.
        AudioManager.Instance.PlaySoundBuyMagic ();

        // E.g. 20 coins against a price of 30 opens the store and leaves every count unchanged.
        if( GameDataManager.Instance.CoinCount < currentBoosterPrice)
        {
            UIManager.Instance.ShowPanel(UIType.Store);
            return;
        }
        // Only the three destroy types deduct currentBoosterPrice and add 3 to their own counter,
        // and each reports its own name to BuyProp.
        switch (currentBoosterType) {
        case BoosterType.None:
            break;
        case BoosterType.SingleDestroy:
            GameDataManager.Instance.CoinCount            -= currentBoosterPrice;
            GameDataManager.Instance.SingleBoosterCount   += 3;
                AndroidSDKManager.Instance.BuyProp("prop_hammer");
                break;
        case BoosterType.BombDestroy:
            GameDataManager.Instance.CoinCount         -= currentBoosterPrice;
            GameDataManager.Instance.BombBoosterCount  += 3;
                AndroidSDKManager.Instance.BuyProp("prop_bomb");
                break;
        case BoosterType.SameDestroy:
            GameDataManager.Instance.CoinCount         -= currentBoosterPrice;
            GameDataManager.Instance.SameBoosterCount  += 3;
                AndroidSDKManager.Instance.BuyProp("prop_same");
                break;
        default:
            break;
        }

        // Calling Stop before Play restarts the effect from the beginning when the player buys
        // several times in a row.
        fxBuy.gameObject.SetActive (true);
        fxBuy.Stop ();
        fxBuy.Play ();

        boosterUI.RefreshView ();
        RefreshView ();
    }

    public void RefreshView()
    {
        txtCoinCount.text = GameDataManager.Instance.CoinCount.ToString ();
    }

	void Start ()
    {
	}

    void OnClose()
    {
        // The background fade takes 0.6 s; when it completes the object is deactivated and Content
        // is put back at StartPos for the next Show.
        GetComponent<Image>().DOFade(0,0.6f).OnComplete(() => {
            gameObject.SetActive(false);
            contentGo.transform.localPosition = startPosTrans.localPosition;

        });

        // Content fades out in 0.5 s, so it is gone shortly before the background finishes.
        contentGo.GetComponent<CanvasGroup>().DOFade(0,0.5f);
        contentGo.transform.DOLocalMoveY(startPosTrans.localPosition.y,0.6f).SetEase(Ease.OutQuint);

        AudioManager.Instance.PlaySoundButtonClick();
        fxBuy.gameObject.SetActive(false);
    }

	void Update ()
    {
		
	}

    public void Show()
    {
        AudioManager.Instance.PlaySoundDiaglogOut();    

        gameObject.SetActive(true);

        contentGo.transform.localPosition = startPosTrans.localPosition;
        // OnClose leaves the CanvasGroup at 0 alpha, so it is restored before Content slides in.
        contentGo.GetComponent<CanvasGroup>().alpha = 1;

        // Starting from fully transparent black makes each opening fade from 0 to 0.75.
        GetComponent<Image>().color = new Color(0,0,0,0);
        GetComponent<Image>().DOFade(0.75f, 0.6f);

        contentGo.transform.DOLocalMoveY(endPosTrans.localPosition.y,0.6f).SetEase(Ease.OutQuint);
    }

    #region object propeties
    public void Show(BoosterType boosterType)
    {
        // Activating first lets Awake run on the first opening. The null checks below rebuild
        // Content and its CanvasGroup if they are still missing.
        gameObject.SetActive(true);

        btnFree.interactable = AndroidSDKManager.Instance.HasVideo()? true: false;

        if (contentGo == null)
        {
            contentGo = transform.Find("Content").gameObject;
        }
        if (contentGo.GetComponent<CanvasGroup>() == null)
        {
            contentGo.AddComponent<CanvasGroup>();
        }

        contentGo.GetComponent<CanvasGroup>().alpha = 1;

        GetComponent<Image>().color = new Color(0, 0, 0, 0);
        GetComponent<Image>().DOFade(0.75f, 0.6f);

        AudioManager.Instance.PlaySoundDiaglogOut();

        currentBoosterType = boosterType;

        contentGo.transform.localPosition = startPosTrans.localPosition;

        contentGo.transform.DOLocalMoveY(endPosTrans.localPosition.y, 0.6f).SetEase(Ease.OutQuint);
        // SingleDestroy and BombDestroy get their own sprites; every other type, None included,
        // shows the SameDestroy sprite.
        imageBooster.sprite = boosterType == BoosterType.SingleDestroy? spriteSingleBooster : (boosterType == BoosterType.BombDestroy? spriteBombBooster: spriteSameBooster);
        // The price is stored for OnBuy's coin check and deduction.
        currentBoosterPrice = Price.GetMagicPrice(boosterType);
        textMagicPrice.text = currentBoosterPrice.ToString();
    }
    #endregion

}
