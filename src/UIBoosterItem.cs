/*
 * Drives one booster slot in the game UI. It shows the owned count, a buy button when the count is
 * not positive, a selection effect, and a lock when the current level is below the booster's
 * unlock level. A click on the booster button reaches the scene's Booster through
 * OnBoosterClick(this) once the slot is unlocked, and the buy button opens Booster.buyPropsUI for
 * this type. Select and Deselect toggle the effect object. With GameDataManager's useTestScreen
 * set, all level gating is skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBoosterItem : MonoBehaviour
{
    public BoosterType boosterType;

    public GameObject effect;

    private Booster boosterScript;
    private Button btnBoost;
    private Button btnBuy;
    private Button btn;
    private Text textAmount;
    private Image imageItem;
    private Image imageLock;

    [HideInInspector]
    public int amount;

    private bool boosterOpened = false;

   
    // Use this for initialization
    void Awake () {
        // Booster is looked up once here, and Awake also needs the children Content/Button/Text,
        // Content/ButtonBooster, Content/ButtonBuy, Content/Button, Content/Image and
        // Content/ImageLock.
        boosterScript = FindObjectOfType<Booster>();
        effect.gameObject.SetActive(false);


        textAmount = transform.Find("Content/Button/Text").GetComponent<Text>();

        btnBoost = transform.Find("Content/ButtonBooster").GetComponent<Button>();
        btnBoost.onClick.AddListener(OnBoost);

        btnBuy = transform.Find("Content/ButtonBuy").GetComponent<Button>();
        btnBuy.onClick.AddListener(OnBuy);
        btnBuy.gameObject.SetActive(false);

        btn = transform.Find("Content/Button").GetComponent<Button>();
        imageItem = transform.Find("Content/Image").GetComponent<Image>();
        imageLock = transform.Find("Content/ImageLock").GetComponent<Image>();
    }

    void OnBuy()
    {
        FindObjectOfType<Booster>().buyPropsUI.Show(boosterType);
    }

    void OnBoost()
    {
        AudioManager.Instance.PlaySoundButtonClick();
        if (GameDataManager.Instance.useTestScreen)
        {
            boosterScript.OnBoosterClick(this);
        }
        else
        {
            // Unlock levels are SingleDestroy 7, BombDestroy 8 and SameDestroy 16, and any other
            // type keeps -1 and is never blocked. Example: at level 7, SingleDestroy passes
            // because 7 > 7 is false, but BombDestroy returns silently.
            int openLevel = -1;
            if(boosterType == BoosterType.SingleDestroy)
            {
                openLevel = 7;
            }
            else if(boosterType == BoosterType.BombDestroy)
            {
                openLevel = 8;
            }
            else if (boosterType == BoosterType.SameDestroy)
            {
                openLevel = 16;
            }

            if(openLevel > LevelLoader.Instance.level)
            {
                //等级不足
                return;
            }
            boosterScript.OnBoosterClick(this);
        }
    }

    void Start()
    {
        if (!GameDataManager.Instance.useTestScreen)
        {
            // These are the same thresholds as in OnBoost, except that other types default to 1,
            // so they show locked only below level 1.
            int openLevel = 1;
            if (boosterType == BoosterType.SingleDestroy)
            {
                openLevel = 7;
            }
            else if (boosterType == BoosterType.BombDestroy)
            {
                openLevel = 8;
            }
            else if (boosterType == BoosterType.SameDestroy)
            {
                openLevel = 16;
            }

            //未开放
            if (openLevel > LevelLoader.Instance.level)
            {
                // Locking hides the item image, the count button and the buy button, and
                // RefreshView then sees the active lock image and leaves the buy button hidden.
                imageItem.gameObject.SetActive(false);
                btn.gameObject.SetActive(false);
                btnBuy.gameObject.SetActive(false);
                imageLock.gameObject.SetActive(true);
            }
        }
    }
    // Update is called once per frame
    void Update () {
		
	}

    public void Deselect()
    {
        boosterOpened = false;
        effect.gameObject.SetActive(false);
    }

    public void Select()
    {
        boosterOpened = true;
        effect.gameObject.SetActive(true);
    }

    public void RefreshView()
    {
        if(boosterType == BoosterType.SingleDestroy)
        {
            amount = GameDataManager.Instance.SingleBoosterCount;
        }
        else if(boosterType == BoosterType.BombDestroy)
        {
            amount = GameDataManager.Instance.BombBoosterCount;
        }
        else if (boosterType == BoosterType.SameDestroy)
        {
            amount = GameDataManager.Instance.SameBoosterCount;
        }

        // The count text is updated even for a locked slot; only the buy-button choice after the
        // lock check is skipped.
        textAmount.text = amount.ToString();

        //关卡未开放，不处理buy button
        if(imageLock.IsActive())
        {
            return;
        }

        // A count of zero or less shows the buy button, and any positive count hides it.
        if (amount <= 0)
        {
            btnBuy.gameObject.SetActive(true);
        }
        else
        {
            btnBuy.gameObject.SetActive(false);
        }
    }
}
