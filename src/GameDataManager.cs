using UnityEngine;

/// <summary>
/// Saved player data, kept in PlayerPrefs, and the session state kept across scenes. Every change
/// to saved data is broadcast as "UI_Refresh".
/// </summary>
public class GameDataManager : MonoBehaviour
{
    public static GameDataManager Instance;

    public int totalLevelNum = 300;
    public bool TestMode = false;
    public bool useTestScreen = false;

    public bool loadedResources = false;
    public TempData tempData = new TempData();
    public int lastPlayedLevelNumber = 1;

    /// <summary>
    /// Level select page to reopen on return; -1 while none was picked.
    /// </summary>
    public int bigLevelGroupIndex = -1;
    public int smallLevelGroupIndex = -1;
    public bool setupLevelSelectInitialPosition = false;
    public Vector3 bigLevelGroupContentInitialPosition;
    public Vector3 smallLevelGroupContentInitialPosition;
    public Vector3 scrollViewContentPos = Vector3.zero;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    // A fresh save starts on level 1 with enough coins for one item and three of each booster and
    // pre-level item, so the tutorials that ask for one can use it.
    public int CoinCount
    {
        get { return PlayerPrefs.GetInt("CoinCount", 500); }
        set { SaveInt("CoinCount", value); }
    }

    public int LevelProgress
    {
        get { return PlayerPrefs.GetInt("LevelProgress", 1); }
        set { SaveInt("LevelProgress", value); }
    }

    public int SingleBoosterCount
    {
        get { return PlayerPrefs.GetInt("SingleBoosterCount", 3); }
        set { SaveInt("SingleBoosterCount", value); }
    }

    public int BombBoosterCount
    {
        get { return PlayerPrefs.GetInt("BombBoosterCount", 3); }
        set { SaveInt("BombBoosterCount", value); }
    }

    public int SameBoosterCount
    {
        get { return PlayerPrefs.GetInt("SameBoosterCount", 3); }
        set { SaveInt("SameBoosterCount", value); }
    }

    public int GameBeforeItemColRowBreaker
    {
        get { return PlayerPrefs.GetInt("GameBeforeItemColRowBreaker", 3); }
        set { SaveInt("GameBeforeItemColRowBreaker", value); }
    }

    public int GameBeforeItemBombBreaker
    {
        get { return PlayerPrefs.GetInt("GameBeforeItemBombBreaker", 3); }
        set { SaveInt("GameBeforeItemBombBreaker", value); }
    }

    public int GameBeforeItemRainbow
    {
        get { return PlayerPrefs.GetInt("GameBeforeItemRainbow", 3); }
        set { SaveInt("GameBeforeItemRainbow", value); }
    }

    /// <summary>
    /// Real money spent on purchases so far.
    /// </summary>
    public float TotalPayMoney
    {
        get { return PlayerPrefs.GetFloat("TotalPayMoney", 0f); }
        set
        {
            PlayerPrefs.SetFloat("TotalPayMoney", value);
            PlayerPrefs.Save();
            Messenger.Broadcast("UI_Refresh");
        }
    }

    public int GetBoosterItemAmount(BoosterType type)
    {
        switch (type)
        {
            case BoosterType.SingleDestroy:
                return SingleBoosterCount;
            case BoosterType.BombDestroy:
                return BombBoosterCount;
            case BoosterType.SameDestroy:
                return SameBoosterCount;
            default:
                return 0;
        }
    }

    void SaveInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
        Messenger.Broadcast("UI_Refresh");
    }
}
