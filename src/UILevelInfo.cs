/*
 * Pre-level panel that shows the level number, its goals and three pre-game item slots, and starts
 * the Play scene. Show fills the number and goal items from LevelLoader and unlocks slots.
 * OnItemClick toggles slot indices 0, 1 and 2 in GameDataManager.tempData.magicSelectList, or
 * opens UIBuyGameBeforeItem with the same index when that item's count is zero or less. The Play
 * button reads the number back from textLevelNum, so Show must run first. Closing hides the panel,
 * then DeactiveSelf resets the slots, clears the selection and destroys the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class UILevelInfo : BaseUIPanel
{
    public GameObject targetItemTemplate;

    /// <summary>
    /// Overwritten in Start from UIManager, so any inspector value is replaced.
    /// </summary>
    public UIBuyGameBeforeItem uIBuyGameBeforeItem;
    private Transform targetItemContainer;
    private Transform magicSelectContainer;
    private RectTransform content;

    private Button btnPlay;
    private Text textLevelNum;

    private Text textColRowBreakerCount;
    private Text textBombBreakerCount;
    private Text textRainbowCount;

    private Image imagePlusColRow;
    private Image imagePlusBomb;
    private Image imagePlusRainbow;

    /// <summary>
    /// Goal items cloned in Show, kept here so DeactiveSelf can destroy them.
    /// </summary>
    List<GameObject> targetItemGOList = new List<GameObject>();
    protected override void Awake()
    {
        base.Awake();

        content = transform.Find("Content").GetComponent<RectTransform>();
        textLevelNum = content.Find("Text").GetComponent<Text>();
        targetItemContainer = content.Find("TargetContainer");
        magicSelectContainer = content.Find("SpecialItemContainer");
        btnPlay = content.transform.Find("ButtonPlay").GetComponent<Button>();
        // The Animator is optional; when it is present it is put straight into ButtonIdlePlay.
        if (btnPlay.GetComponent<Animator>())
        {
            btnPlay.GetComponent<Animator>().CrossFade("ButtonIdlePlay", 0);
        }
        btnPlay.onClick.AddListener(() =>
        {

            // The button is disabled at once, so a second tap cannot start another load.
            btnPlay.interactable = false;

            // The level number is parsed from the label that Show set; e.g. "12" gives 12 for both
            // the analytics call and lastPlayedLevelNumber.
            AndroidSDKManager.Instance.AnalyticsLevelStart(int.Parse(textLevelNum.text));

            GameDataManager.Instance.lastPlayedLevelNumber = int.Parse(textLevelNum.text);

            SpriteSpineManager.Instance.RecircleAllUsingSpineObject();

            SceneManager.LoadScene("Play");

            // LoadScene finishes in a later frame, so subscribing right after it still catches
            // this load; OnSceneLoaded then removes itself, so the handler runs once.
            SceneManager.sceneLoaded += OnSceneLoaded;
        });

        textColRowBreakerCount = content.transform.Find("SpecialItemContainer/ItemColRow/ImageNumber/Text").GetComponent<Text>();
        textColRowBreakerCount.text = GameDataManager.Instance.GameBeforeItemColRowBreaker.ToString();

        textBombBreakerCount = content.transform.Find("SpecialItemContainer/ItemBomb/ImageNumber/Text").GetComponent<Text>();
        textBombBreakerCount.text = GameDataManager.Instance.GameBeforeItemBombBreaker.ToString();

        textRainbowCount = content.transform.Find("SpecialItemContainer/ItemSame/ImageNumber/Text").GetComponent<Text>();
        textRainbowCount.text = GameDataManager.Instance.GameBeforeItemRainbow.ToString();

        imagePlusColRow = content.transform.Find("SpecialItemContainer/ItemColRow/ImageNumber/Image_Plus").GetComponent<Image>();
        imagePlusBomb = content.transform.Find("SpecialItemContainer/ItemBomb/ImageNumber/Image_Plus").GetComponent<Image>();
        imagePlusRainbow = content.transform.Find("SpecialItemContainer/ItemSame/ImageNumber/Image_Plus").GetComponent<Image>();

        RefreshView();
    }
    private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        
    }
    protected override void Start()
    {
        base.Start();

        // Relies on UIBuyGameBeforeItem.Start having already stored itself in UIManager.
        uIBuyGameBeforeItem = UIManager.Instance.buyGameBeforeItemUI;

        // Each opening starts with no pre-game item selected.
        GameDataManager.Instance.tempData.magicSelectList.Clear();
        content.localScale = Vector3.zero;
    }

    /// <summary>
    /// Each slot shows its stored count and shows the plus icon only when that count is zero or
    /// less; e.g. 0 shows the plus and 3 hides it.
    /// </summary>
    protected override void RefreshView()
    {
        base.RefreshView();
        int countColRow = GameDataManager.Instance.GameBeforeItemColRowBreaker;
        textColRowBreakerCount.text = GameDataManager.Instance.GameBeforeItemColRowBreaker.ToString();
        imagePlusColRow.gameObject.SetActive(countColRow <= 0 ? true : false);

        int countBomb = GameDataManager.Instance.GameBeforeItemBombBreaker;
        textBombBreakerCount.text = GameDataManager.Instance.GameBeforeItemBombBreaker.ToString();
        imagePlusBomb.gameObject.SetActive(countBomb <= 0 ? true : false);

        int countRainbow = GameDataManager.Instance.GameBeforeItemRainbow;
        textRainbowCount.text = GameDataManager.Instance.GameBeforeItemRainbow.ToString();
        imagePlusRainbow.gameObject.SetActive(countRainbow <= 0 ? true : false);

    }
    void Update()
    {
    }

    public override void Show()
    {
        gameObject.SetActive(true);

        LevelLoader levelLoader = LevelLoader.Instance;
        textLevelNum.text = levelLoader.level.ToString();

        // The template is active only while cloning, so the clones come out active; it is hidden
        // again after the loop, leaving only the clones visible.
        targetItemTemplate.gameObject.SetActive(true);
        if (levelLoader.gameTargetData != null && levelLoader.gameTargetData.Count > 0)
        {
          
            int gameTargetDataCount = levelLoader.gameTargetData.Count;
            for (int i = 0; i < gameTargetDataCount; i++)
            {
                GameTarget gameTarget = levelLoader.gameTargetData[i];

                GameObject item = Instantiate(targetItemTemplate, targetItemContainer);
                // The target's spritePath names a Resources prefab, and that prefab's
                // SpriteRenderer sprite becomes the item image, so the prefab must have a
                // SpriteRenderer.
                GameObject templateGO = Resources.Load(gameTarget.spritePath) as GameObject;
                // Bear targets get a fixed 45 by 72 image size; other targets keep the template's
                // size.
                if (gameTarget.type == TargetType.Bear)
                {
                    item.transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(45, 72);
                }
                
                item.transform.Find("Image").GetComponent<Image>().sprite = templateGO.GetComponent<SpriteRenderer>().sprite;
                item.transform.Find("Text").GetComponent<Text>().text = gameTarget.amount.ToString();
                targetItemGOList.Add(item);
            }
        }
        targetItemTemplate.gameObject.SetActive(false);

        // Below level 35, only the slots listed in LevelLoader.magicSelectList are unlocked, with
        // each entry used as a child index in SpecialItemContainer. From level 35 on, every slot
        // is unlocked.
        if (levelLoader.level < 35)
        {
            if (levelLoader.magicSelectList.Count > 0)
            {
                for (int i = 0; i < levelLoader.magicSelectList.Count; i++)
                {
                    int indexMagic = levelLoader.magicSelectList[i];
                    magicSelectContainer.GetChild(indexMagic).Find("ImageItem").gameObject.SetActive(true);
                    magicSelectContainer.GetChild(indexMagic).Find("ImageLock").gameObject.SetActive(false);
                    magicSelectContainer.GetChild(indexMagic).Find("ImageNumber").gameObject.SetActive(true);
                }
            }
        }
        else
        {
            for (int i = 0; i < magicSelectContainer.transform.childCount; i++)
            {
                magicSelectContainer.GetChild(i).Find("ImageLock").gameObject.SetActive(false);
                magicSelectContainer.GetChild(i).Find("ImageItem").gameObject.SetActive(true);
                magicSelectContainer.GetChild(i).Find("ImageNumber").gameObject.SetActive(true);
            }
        }
        GetComponent<ExPanel>().Show();
    }

    public void ClosePanel()
    {
        OnClose();
    }

    protected override void OnClose()
    {
        // The panel is hidden through UIManager and ExPanel first; DeactiveSelf runs 0.5 s later
        // to reset and destroy it.
        UIManager.Instance.HidePanel(UIType.LevelInfo, false);

        Invoke("DeactiveSelf", 0.5f);

        GetComponent<ExPanel>().Hide();
    }

    void DeactiveSelf()
    {
        gameObject.SetActive(false);
        // DeactiveSelf destroys the goal clones and relocks every slot with its count text showing
        // and ImageGou hidden. It then empties the shared selection and the list, and destroys the
        // panel.
        foreach (var item in targetItemGOList)
        {
            Destroy(item);
        }
        for (int i = 0; i < magicSelectContainer.transform.childCount; i++)
        {
            magicSelectContainer.GetChild(i).Find("ImageLock").gameObject.SetActive(true);
            magicSelectContainer.GetChild(i).Find("ImageItem").gameObject.SetActive(false);
            magicSelectContainer.GetChild(i).Find("ImageNumber").gameObject.SetActive(false);
            magicSelectContainer.GetChild(i).Find("ImageNumber/Text").gameObject.SetActive(true);
            magicSelectContainer.GetChild(i).Find("ImageNumber/ImageGou").gameObject.SetActive(false);
        }
        GameDataManager.Instance.tempData.magicSelectList.Clear();
        targetItemGOList.Clear();
        Destroy(this.gameObject);
    }

    public void OnItemClick(GameObject go)
    {
        // Slots are identified by GameObject name; any other name is ignored.
        if (go != null)
        {
            if (go.name == "ItemColRow")
            {
                // With zero or fewer items, the buy popup opens for index 0 and the selection is
                // left alone.
                if (GameDataManager.Instance.GameBeforeItemColRowBreaker <= 0)
                {
                    uIBuyGameBeforeItem.Show(0);
                    return;
                }
                // Tapping toggles the slot. A selected index is removed and the count text
                // returns; otherwise the index is added and ImageGou replaces the text. Bomb and
                // Same below do the same with indices 1 and 2.
                if (GameDataManager.Instance.tempData.magicSelectList.Contains(0))
                {
                    GameDataManager.Instance.tempData.magicSelectList.Remove(0);
                    go.transform.Find("ImageNumber/Text").gameObject.SetActive(true);
                    go.transform.Find("ImageNumber/ImageGou").gameObject.SetActive(false);
                }
                else
                {
                    GameDataManager.Instance.tempData.magicSelectList.Add(0);
                    go.transform.Find("ImageNumber/Text").gameObject.SetActive(false);
                    go.transform.Find("ImageNumber/ImageGou").gameObject.SetActive(true);
                }
            }
            else if (go.name == "ItemBomb")
            {
                // Index 1 matches UIBuyGameBeforeItem's bomb counter and its 500 price.
                if (GameDataManager.Instance.GameBeforeItemBombBreaker <= 0)
                {
                    uIBuyGameBeforeItem.Show(1);
                    return;
                }
                if (GameDataManager.Instance.tempData.magicSelectList.Contains(1))
                {
                    GameDataManager.Instance.tempData.magicSelectList.Remove(1);
                    go.transform.Find("ImageNumber/Text").gameObject.SetActive(true);
                    go.transform.Find("ImageNumber/ImageGou").gameObject.SetActive(false);
                }
                else
                {
                    GameDataManager.Instance.tempData.magicSelectList.Add(1);
                    go.transform.Find("ImageNumber/Text").gameObject.SetActive(false);
                    go.transform.Find("ImageNumber/ImageGou").gameObject.SetActive(true);
                }
            }
            else if (go.name == "ItemSame")
            {
                // Index 2 matches the rainbow counter that UIBuyGameBeforeItem raises.
                if (GameDataManager.Instance.GameBeforeItemRainbow <= 0)
                {
                    uIBuyGameBeforeItem.Show(2);
                    return;
                }
                if (GameDataManager.Instance.tempData.magicSelectList.Contains(2))
                {
                    GameDataManager.Instance.tempData.magicSelectList.Remove(2);
                    go.transform.Find("ImageNumber/Text").gameObject.SetActive(true);
                    go.transform.Find("ImageNumber/ImageGou").gameObject.SetActive(false);
                }
                else
                {
                    GameDataManager.Instance.tempData.magicSelectList.Add(2);
                    go.transform.Find("ImageNumber/Text").gameObject.SetActive(false);
                    go.transform.Find("ImageNumber/ImageGou").gameObject.SetActive(true);
                }
            }
        }
    }
    public override UIType GetUIType()
    {
        return UIType.LevelInfo;
    }
}
