/*
 * Handles the in-game booster bar: selecting and deselecting booster items, opening the buy panel
 * when a booster is out of stock, and starting or stopping each booster's particle effect. The
 * chosen booster is kept in boosterType and currentOpenBooster, and SetBoosterType and BoostUsed
 * reset them. While inHelp is set, a click moves the newbie help on one step and clears the flag.
 * The views are refreshed on start and on every "UI_Refresh" message.
 */
using UnityEngine;
using Zios;
using UnityEngine.UI;

public class Booster : MonoBehaviour
{
    public UIBuyProps buyPropsUI;
    private Board board;
    public BoosterType boosterType;

    private Button btnSingleBooster;          // 单个爆炸按钮
    private Button btnBuySingleBooster;       // 购买单个爆炸按钮
    private Button btnBombBooster;            // 行列爆炸按钮
    private Button btnBuyBombBooster;         // 购买行列爆炸按钮
    private Button btnSameBooster;            // 同色爆炸按钮
    private Button btnBuySameBooster;         // 购买同色爆炸按钮

    private Text txtSingleBoosterCount;       // 单个爆炸数
    private Text txtBombBoosterCount;         // 行列爆炸数
    private Text txtSameBoosterCount;         // 同色爆炸数

    private int singleBoosterCount;
    private int bombBoosterCount;
    private int sameBoosterCount;

    public bool inHelp;

    public GameObject fxHammer;
    public GameObject fxBomb;
    public GameObject fxSame;

    public UIBoosterItem[] boosterItems;
    /// <summary>
    /// Holds the selected item, so a second click on the same item is recognised as deselecting it.
    /// </summary>
    private UIBoosterItem currentOpenBooster;

    private void Awake()
    {
        
    }
    

    /// <summary>
    /// A second click on the open item clears the selection. Otherwise a booster with no stock
    /// opens the buy panel without changing the selection, and one with stock becomes the only
    /// selected item.
    /// </summary>
    public void OnBoosterClick(UIBoosterItem boosterItem)
    {
        if (currentOpenBooster == boosterItem)
        {
            currentOpenBooster = null;
            boosterType = BoosterType.None;
            DeselectAllBooster();
        }
        else
        {
            if (inHelp)
            {
                inHelp = false;
                UINewbieHelp uiNewbieHelp = GameObject.FindObjectOfType<UINewbieHelp>();
                uiNewbieHelp.NextHelpStep();
            }

            if (GameDataManager.Instance.GetBoosterItemAmount(boosterItem.boosterType) <= 0)
            {
                buyPropsUI.Show(boosterItem.boosterType);
            }
            else
            {
                currentOpenBooster = boosterItem;
                boosterType = boosterItem.boosterType;
                DeselectAllBooster();
                boosterItem.Select();
            }         
        }
    }

    private void DeselectAllBooster()
    {
        foreach(UIBoosterItem item in boosterItems)
        {
            item.Deselect();
        }
    }

    /// <summary>
    /// Stops every particle system under the effect and then hides it.
    /// </summary>
    private void StopEffect(GameObject effect)
    {
        ParticleSystem[] allPsEffect = effect.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in allPsEffect)
        {
            ps.Stop();
        }

        effect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays every particle system under the effect and then shows it.
    /// </summary>
    private void StartEffect(GameObject effect)
    {
        ParticleSystem[] allPsEffect = effect.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in allPsEffect)
        {
            ps.Play();
        }

        effect.gameObject.SetActive(true);
    }

    public void RefreshView()
    {
        foreach (UIBoosterItem item in boosterItems)
        {
            item.RefreshView();
        }
    }

    /// <summary>
    /// The same steps as the other two click handlers: switch the effect based on the current type,
    /// advance help, play the click sound, open the buy panel at zero stock, ignore the click while
    /// the board's swapLock is set, and otherwise toggle the booster type.
    /// </summary>
    private void OnSameBoosterClick()
    {
        if (boosterType == BoosterType.SameDestroy)
        {
            StopEffect(this.fxSame);
        }
        else
        {
            StartEffect(this.fxSame);
        }

        if (inHelp)
        {
            inHelp = false;
            UINewbieHelp uiNewbieHelp = GameObject.FindObjectOfType<UINewbieHelp>();
            uiNewbieHelp.NextHelpStep();
        }

        AudioManager.Instance.PlaySoundButtonClick();

        if (GameDataManager.Instance.SameBoosterCount <= 0)
        {
            buyPropsUI.Show(BoosterType.SameDestroy);
        }
        else
        {
            if (board.swapLock)
            {
                return;
            }
            boosterType = boosterType == BoosterType.SameDestroy ? BoosterType.None : BoosterType.SameDestroy;
        }
    }

    private void OnBombBoosterClick()
    {
        if (boosterType == BoosterType.BombDestroy)
        {
            StopEffect(this.fxBomb);
        }
        else
        {
            StartEffect(this.fxBomb);
        }

        if (inHelp)
        {
            inHelp = false;
            UINewbieHelp uiNewbieHelp = GameObject.FindObjectOfType<UINewbieHelp>();
            uiNewbieHelp.NextHelpStep();
        }

        AudioManager.Instance.PlaySoundButtonClick();

        if (GameDataManager.Instance.BombBoosterCount <= 0)
        {
            buyPropsUI.Show(BoosterType.BombDestroy);
        }
        else
        {
            if (board.swapLock)
            {
                return;
            }
            boosterType = boosterType == BoosterType.BombDestroy ? BoosterType.None : BoosterType.BombDestroy;
        }
    }

    private void OnSingleBoosterClick()
    {
        if (boosterType == BoosterType.SingleDestroy)
        {
            StopEffect(this.fxHammer);
        }
        else
        {
            StartEffect(this.fxHammer);
        }

        if (inHelp)
        {
            inHelp = false;
            UINewbieHelp uiNewbieHelp = GameObject.FindObjectOfType<UINewbieHelp>();
            uiNewbieHelp.NextHelpStep();
        }

        AudioManager.Instance.PlaySoundButtonClick();

        if (GameDataManager.Instance.SingleBoosterCount <= 0)
        {
            buyPropsUI.Show(BoosterType.SingleDestroy);
        }
        else
        {
            if (board.swapLock)
            {
                return;
            }
            boosterType = boosterType == BoosterType.SingleDestroy ? BoosterType.None : BoosterType.SingleDestroy;
        }
            
    }


    // Use this for initialization
    void Start()
    {
        // The listener added here is removed in OnDestroy, so the messenger is not left holding
        // this instance after it is destroyed.
        Messenger.AddListener("UI_Refresh", RefreshView);
        RefreshView();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("UI_Refresh", RefreshView);
    }

    /// <summary>
    /// When clearing, the effect that matches the current type is stopped before boosterType is
    /// overwritten. If this order were reversed, the effect to stop could no longer be found.
    /// </summary>
    public void SetBoosterType(BoosterType type)
    {
        if (type == BoosterType.None)
        {
            if (boosterType == BoosterType.SingleDestroy)
            {
                StopEffect(this.fxHammer);
            }
            if (boosterType == BoosterType.BombDestroy)
            {
                StopEffect(this.fxBomb);
            }
            if (boosterType == BoosterType.SameDestroy)
            {
                StopEffect(this.fxSame);
            }
        }

        boosterType = type;
    }  

    /// <summary>
    /// Resets the selection and the highlight but stops no particle effect; SetBoosterType(None)
    /// does that.
    /// </summary>
    public void BoostUsed()
    {
        currentOpenBooster = null;
        boosterType = BoosterType.None;
        DeselectAllBooster();
    }

    
}
