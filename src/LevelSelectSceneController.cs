/*
 * Decides, as the level-select scene starts or a level ends, whether to show a discount offer
 * before loading a level. Start checks the win and onReplay flags, clears the one it uses, and
 * routes to OnWin or Replay; otherwise it may show an offer alone. OpenDiscountPanel picks an
 * offer tier and stores the shown panel in goPanelDiscount, which OnWin and Replay then use to
 * defer the level load.
 */
using DG.Tweening;
using UnityEngine;
// ReSharper disable PossibleInvalidOperationException

public class LevelSelectSceneController : MonoBehaviour
{
    public GameObject goPanelDiscount;
    public BaseUIPanel panelDiscount;

    public bool win;
    public bool onReplay;
    // Use this for initialization
    void Start ()
    {
        if (win)
        {
            // The flag is cleared before acting so it is used once.
            win = false;
            OnWin();
        }
        else if (onReplay)
        {
            onReplay = false;
            Replay();
        }
        else if (Util.GetRandomInt(0, 5) < 1 && GameDataManager.Instance.LevelProgress > 7)
        {
            OpenDiscountPanel();
        }
    }

    private void Replay()
    {
        if (Util.GetRandomInt(0, 5) < 1 && GameDataManager.Instance.LevelProgress > 7)
        {
            OpenDiscountPanel();
            if (goPanelDiscount != null)
            {
                // The replay waits for the offer panel's destroyed event, so the level loads only
                // after the offer closes.
                goPanelDiscount.GetComponent<BaseUIPanel>().OnDestroyedEvent += () => { ReplayLevel(); };
            }
        }
        else
        {
            ReplayLevel();
        }
    }

    public void ReplayLevel()
    {
        // Reloads whatever level LevelLoader currently holds.
        var level = LevelLoader.Instance.level;
        LevelLoader.Instance.LoadLevel(level);
        UIManager.Instance.ShowPanel(UIType.LevelInfo);
    }

    private void OpenDiscountPanel()
    {
        // Players who have paid at least 0.99 in total get the same tier split as players at level
        // 30 or above.
        if (GameDataManager.Instance.TotalPayMoney >= 0.99)
        {
            Debug.Log("TotalPay:" + GameDataManager.Instance.TotalPayMoney);
            // Integer Random.Range excludes its upper bound, so rd is 0–9: 0–4 show 1999, 5–7 show
            // 4999, 8–9 show 0499.
            var rd = Random.Range(0, 10);
            if (rd < 5)
            {
                goPanelDiscount = UIManager.Instance.ShowAndGetPanel(UIType.Discount1999);
            }
            else if (rd < 8)
            {
                goPanelDiscount = UIManager.Instance.ShowAndGetPanel(UIType.Discount4999);
            }
            else
            {
                goPanelDiscount = UIManager.Instance.ShowAndGetPanel(UIType.Discount0499);
            }
        }
        else if (GameDataManager.Instance.LevelProgress < 30)
        {
            // Values 0–4: 0–2 show 0099, 3–4 show 0499.
            if (Random.Range(0, 5) < 3)
            {
                goPanelDiscount = UIManager.Instance.ShowAndGetPanel(UIType.Discount0099);
            }
            else
            {
                goPanelDiscount = UIManager.Instance.ShowAndGetPanel(UIType.Discount0499);
            }
        }
        //30级之后
        else if (GameDataManager.Instance.LevelProgress >= 30)
        {
            var rd = Random.Range(0, 10);
            if (rd < 5)
            {
                goPanelDiscount = UIManager.Instance.ShowAndGetPanel(UIType.Discount1999);
            }
            else if (rd < 8)
            {
                goPanelDiscount = UIManager.Instance.ShowAndGetPanel(UIType.Discount4999);
            }
            else
            {
                goPanelDiscount = UIManager.Instance.ShowAndGetPanel(UIType.Discount0499);
            }
        }
    }

    public void OnWin()
    {
        if (Util.GetRandomInt(0, 5) < 1 && GameDataManager.Instance.LevelProgress > 7)
        {
            OpenDiscountPanel();
            if (goPanelDiscount != null)
            {
                goPanelDiscount.GetComponent<BaseUIPanel>().OnDestroyedEvent += () => { LoadNextLevel(); };
            }
        }
        else
        {
            LoadNextLevel();
        }
    }

    public void OnFail()
    {
        // A failure offer has no level gate and loads nothing afterwards.
        if (Random.Range(0, 5) < 1)
        {
            OpenDiscountPanel();
        }
    }

    public void LoadNextLevel()
    {
        var currentLevel = LevelLoader.Instance.level;
        // At or past the last level nothing loads and no info panel appears.
        if (currentLevel >= GameDataManager.Instance.totalLevelNum)
        {
            return;
        }
        var newLevel = LevelLoader.Instance.level + 1;
        // Never loads past LevelProgress: at level 5 with progress 5, newLevel 6 is too high, so
        // level 5 loads again.
        if (newLevel > GameDataManager.Instance.LevelProgress)
        {
            LevelLoader.Instance.LoadLevel(GameDataManager.Instance.LevelProgress);
        }
        else
        {
            LevelLoader.Instance.LoadLevel(newLevel);
        }
        UIManager.Instance.ShowPanel(UIType.LevelInfo);
    }

    // Update is called once per frame
    void Update () {
		
	}
}
