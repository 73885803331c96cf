/*
 * Holds one level's board state and turns each frame's input into board actions. The state covers
 * nodes, roads, the counters for destroying, dropping and flying items, and the move, time and
 * charge values. Start reads the level settings from LevelLoader.Instance, then calls
 * GenerateBoard, InitProperties and GenerateNoMatches in that order. It also schedules StartGame
 * and, when tutorial help applies, StartNewbieHelp. Update polls the mission result and, in the
 * allowed states, moves items and collects collectables. It then sends a click or drag to the
 * tutorial path, to normal play or to the coroutine of the chosen booster.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class Board : MonoBehaviour {
    public bool debugMode = false;
    public Ease CollectingItemEaseType;

    //Text
    public UITipWord tipWordUI;
    /// <summary>
    /// Move changes reach this bar directly: DecreaseMoveLeft calls DecreaseMoves, and the UpArrow
    /// key calls IncreaseMoves.
    /// </summary>
    public UITop topUI;
    public UITarget targetUI;
    public UIFailed failedUI;
    public UIWin winUI;
    public UIPause pauseUI;
    /// <summary>
    /// ChargePoint adds each change in charge ratio to this bar's magicToolProgressFillAmountAdd.
    /// </summary>
    public UIBottom bottomUI;
    public UIOutOfMove outofmoveUI;
    public UIPopupTarget popupTargetUI;
    /// <summary>
    /// Awake fills this by FindObjectOfType when it is unassigned, but the tutorial click in Update
    /// runs its own FindObjectOfType&lt;UINewbieHelp&gt; lookup.
    /// </summary>
    public UINewbieHelp newbieHelpUI;

    [HideInInspector]
    public List<Node> nodes = new List<Node> (); //[topRight....bottomLeft] top to bottom, right to left

    private List<Node> nodesHintCopy = new List<Node> (); //[topRight....bottomLeft] top to bottom, right to left
    public Dictionary<Node, Node> fromToNodeDict = new Dictionary<Node, Node> ();
    public Dictionary<Node, List<Node>> dictMultipleNodeFromTo = new Dictionary<Node, List<Node>> ();

    public bool multiFromTo;

    public Dictionary<int, Cake> cakeIndexDict = new Dictionary<int, Cake> ();

    public List<List<Node>> roads = new List<List<Node>> (); //[r,c]
    public List<Node> exitNodes = new List<Node> ();
    private List<Item> hintItems = new List<Item> ();
    private List<Item> changeItemsList = new List<Item> ();
    private List<GameObject> map_exit_symbols = new List<GameObject> ();

    TweenPunchStruct itemShakePosition = new TweenPunchStruct (0.6f, 12, false, 0f, 0.12f);

    public List<GameObject> collectingItemGoList = new List<GameObject> ();

    public float nodeSize = 2f; //unit float

    /// <summary>
    /// Backing field of MoveLeft. DecreaseMoveLeft writes it directly, so that path sends no
    /// "UI_Refresh" broadcast.
    /// </summary>
    public int moveLeft;

    // Orange, Star and jelly level
    public int matchCount;
    private bool useMatchCount = true; //是否使用过消除了几个


    // Time level
    public bool stopTimer;
    /// <summary>
    /// Copied from the level in Start; when true, Start calls TimeModeTimer every second after a
    /// one-second delay.
    /// </summary>
    public bool timeMode = false;
    private int timeLeft; //seconds
    // Charging
    public int MagicChargeNeed = 200;
    /// <summary>
    /// Backing field of ChargePoint; after each set it stays below MagicChargeNeed unless
    /// inMagicCharging was true at that set.
    /// </summary>
    private int chargePoint;
    // Board used Timer
    public float timeModeTimer;

    //=============================
    public bool swapLock = false;

    public bool findMatchesCauseBySwap;

    /// <summary>
    /// Read through DestroyingItem, which first strips entries that compare equal to null, so
    /// destroyed Unity objects stop counting.
    /// </summary>
    public List<Item> listDestroyingItem = new List<Item> ();
    int destroyingItem;

    /// <summary>
    /// Backing field of FlyingItem; the setter starts a match search once it drops to zero or
    /// below.
    /// </summary>
    int flyingItem;
    public List<Item> DroppingItemList = new List<Item> ();
    public int droppingItem;

    /// <summary>
    /// Update only moves items in None, BonusTime and NoMatchesRegenerate, and only takes player or
    /// booster clicks in None.
    /// </summary>
    public GameState state;
    Vector3 bearScale = new Vector3 (0.325f, 0.17f, 0);
    public int FXBurstCount = 70;


    public List<Item> sameColorList = new List<Item> ();
    /// <summary>
    /// Seconds between two presses that still count as a double click; a second press within 0.39 s
    /// goes down the double-click branch.
    /// </summary>
    private float clickInterval = 0.39f;
    /// <summary>
    /// Set on every mouse-down in normal play, whichever branch ran, so a third rapid press also
    /// counts as a double click.
    /// </summary>
    private float clickTime;
    private bool timeBombTimeOver;
    public bool canRoadMove = false;
    /// <summary>
    /// Awake finds the GameObject named "Booster" when this is unassigned; Update reads its
    /// boosterType to pick the input mode.
    /// </summary>
    private Booster boosterUI;

    /// <summary>
    /// Built once by ItemTypeGenerateRatioList and then cached, so a later change in ColorCount
    /// does not rebuild it.
    /// </summary>
    private List<ItemType> itemTypeGenerateRatioList;
    /// <summary>
    /// Returned instead of the weighted pool while the state is BonusTime, which leaves the cached
    /// pool as it was.
    /// </summary>
    private List<ItemType> itemTypeGenerateRatioBounusList = new List<ItemType> () { ItemType.Cookie1, ItemType.Cookie2, ItemType.Cookie3, ItemType.Cookie4, ItemType.Cookie5, ItemType.Cookie6 };

    public float fxWaitTime_effect_xiaochu_hengshuxiao_top = 0.45f;
    public TweenPunchStruct itemDropPunchPosition = new TweenPunchStruct ();
    public TweenPunchStruct itemDropPunchScale = new TweenPunchStruct ();
    public float bombPower = 1f;
    public TweenPunchStruct bombPunch = new TweenPunchStruct (0.39f, 3);
    public Vector2 colExplosionPower = new Vector2 (0.2f, 2);
    public Vector2 rowExplosionPower = new Vector2 (2, 0.2f);

    public bool inBreakerEffect = false;
    public Camera uiCamera;
    public Ease easeCombineMove;
    public Vector3 boardOffset = new Vector3 (0f, 1f, 0f);
    /// <summary>
    /// Update calls CollectCollectable at most once per this many seconds, and only in the states
    /// where items move.
    /// </summary>
    private float intervalCollectCollectable = 0.6f;
    private float timerCollectCollectable;
    /// <summary>
    /// The item on which the last drag began; on mouse-up its drag flag is cleared even if the
    /// pointer was released over another cell.
    /// </summary>
    private Item previourClickItem;
    public GameObject rainbowFlyHitEffect;
    [Space (10)]
    [Header ("彩球参数")]
    public float waitTime = 0.3f;
    public Dictionary<Item, GameObject> dictEffectItem = new Dictionary<Item, GameObject> ();
    [Space (20)]
    [Header ("物理参数")]
    //飞行速度
    public float speed = 8f;
    //重力加速度
    public float gravity = 4f;
    public float itemArriveDistance = 0.05f;
    [Space (10)]
    [Header ("横竖消参数")]
    public float shotTime = 0.01f;
    [Space (10)]
    [Header ("大十字消除等待时间")]
    public float waitTime02 = 0.7f;
    [Header ("炸弹消除等待时间")]
    public float bombDestroyAfterTime = 0.7f;
    [Header ("合成下落等待时间")]
    public float waitTime04 = 0.15f;
    [Header ("彩球消除前等待时间")]
    public float rainbowDestroyDelay = 0.6f;
    [Header ("彩球消除后等待时间")]
    public float rainbowDestroyDelay2 = 0.6f;
    [Space (20)]
    [Header ("炸弹参数")]
    public float checkMissionResultTimer = 0;
    /// <summary>
    /// Update runs MissionResultCheck once the accumulated frame time passes this many seconds,
    /// then resets the timer.
    /// </summary>
    private float CheckMissionResultInterval = 2.0f;
    private bool missionCompleted = false;
    [Space (20)]
    public bool inBigCross = false;
    public Vector3 fMagicHammerPosOffset;
    private bool inRainbowDestroy = false;
    private float rainbowMoveUpTime = 0.25f;

    private float hintDelay = 3f;
    private float nextHintTime = 0f;
    /// <summary>
    /// SetNextHintTime clears this, so any interaction that pushes the hint time back also cancels
    /// a hint that is playing.
    /// </summary>
    private bool playingHintAnim = false;
    private bool inShakeAnim = false;
    private int hintCall = 0;
    private float lastNoMatchTime;
    private Tweener shakeTweener;
    public List<Tweener> shakeTweenerList = new List<Tweener> ();
    public bool destroyedChocolate;
    private float timeLastShowComboWord;
    public List<Item> roadMoveItemList = new List<Item> ();
    public int roadMoveItemCount;
    public bool canMoveMonster = false;
    private List<ItemType> coconut1Types = new List<ItemType> () { ItemType.Coconut1Layer };

    public int cakeWaitForDestroyIndex = -1;
    private List<ItemType> coconutTypes = new List<ItemType> () { ItemType.Coconut1Layer, ItemType.Coconut2Layer, ItemType.Coconut3Layer };
    private List<Item> butterflyFlyingToList = new List<Item> ();
    [HideInInspector]
    public List<GameObject> listFlyingCollectableItem = new List<GameObject> ();
    private List<ItemType> catTypes = new List<ItemType> () { ItemType.Cat1, ItemType.Cat2 };
    private List<ItemType> collectableGenerateTypes = new List<ItemType> ();
    private List<GameTarget> collectableTargets = new List<GameTarget> ();
    /// <summary>
    /// While true, Update stops item movement and ChargePoint holds back the charge rollover.
    /// </summary>
    private bool inMagicCharging;
    private List<Item> canChangeTypeCookieItem = new List<Item> ();
    private List<Item> factoryProduceList = new List<Item> ();
    private List<Node> factoryProduceNodeList = new List<Node> ();

    /// <summary>
    /// While true, Update sends clicks to the tutorial branch and resets the hint timer every
    /// frame, so no hint starts.
    /// </summary>
    internal bool inNewbieHelp = false;
    internal float breakerDestroyBeforeTime = 0.05f;
    /// <summary>
    /// Idle seconds before the next hint; SetNextHintTime adds this to Time.time.
    /// </summary>
    private float hintInterval = 9f;

    private List<Node> factoryNodes = new List<Node> ();
    private List<Item> effectedItems = new List<Item> ();
    private List<Node> effectedNodes = new List<Node> ();
    private Dictionary<int, Item> dictOrderItem = new Dictionary<int, Item> ();
    private Dictionary<int, Node> dictOrderNode = new Dictionary<int, Node> ();
    public bool alreadyAnalyticsLevelFailed;
    public Ease easyTypeSameFlyTrail = Ease.InOutQuint;

    /// <summary>
    /// Each assignment broadcasts "UI_Refresh", even when the value does not change.
    /// </summary>
    public int MoveLeft {
        get { return moveLeft; }
        set {
            moveLeft = value;
            Messenger.Broadcast ("UI_Refresh");
        }
    }

    /// <summary>
    /// Same as MoveLeft: each set broadcasts "UI_Refresh". Start assigns it from timeTotal whether
    /// or not the level is in time mode.
    /// </summary>
    public int TimeLeft {
        get { return timeLeft; }
        set {
            timeLeft = value;
            Messenger.Broadcast ("UI_Refresh");
        }
    }

    /// <summary>
    /// The charge bar gets the change in ratio, not the new total. Example with MagicChargeNeed
    /// 200, from 180 to 230: offsetPoint is 0.9 and the new ratio is 1.15, so 0.25 is added.
    /// Because 230 &gt;= 200, 200 is taken off, leaving 30, and OnMagicChargeComplete runs. The
    /// delta is worked out before the rollover, so the bar sees 0.25.
    /// </summary>
    public int ChargePoint {
        get { return chargePoint; }
        set {
            //保存原来1帧的充能进度
            float offsetPoint = (float)chargePoint / (float)MagicChargeNeed;
            //赋值充能
            chargePoint = value;
            //得到当前1帧的充能进度
            float currentChargePoint = (float)chargePoint / (float)MagicChargeNeed - offsetPoint;
            //如果大于充能最大值,则将超出值退回充能池一次
            if (chargePoint >= MagicChargeNeed && !inMagicCharging) {
                // Only one MagicChargeNeed comes off per set, so setting 450 with a need of 200
                // leaves 250 and fires OnMagicChargeComplete once.
                chargePoint -= MagicChargeNeed;
                OnMagicChargeComplete ();
            }

            //充能条充能播放相关动画
            bottomUI.magicToolProgressFillAmountAdd += currentChargePoint;
        }
    }

    /// <summary>
    /// The getter also changes the list: it collects the null entries with FindAll, removes each
    /// one, then returns the count. Example: five entries with two destroyed items returns 3, and
    /// the list now holds 3 entries.
    /// </summary>
    public int DestroyingItem {
        get {
            List<Item> remove = listDestroyingItem.FindAll (delegate (Item a) { return a == null; });
            for (int i = 0, count = remove.Count; i < count; i++) {
                listDestroyingItem.Remove (remove[i]);
            }
            return listDestroyingItem.Count;
        }
    }

    /// <summary>
    /// Same pruning as DestroyingItem, on DroppingItemList; reading it is how booster input waits
    /// for drops to end.
    /// </summary>
    public int DroppingItem {
        get {
            List<Item> remove = DroppingItemList.FindAll (delegate (Item a) { return a == null; });
            for (int i = 0, count = remove.Count; i < count; i++) {
                DroppingItemList.Remove (remove[i]);
            }
            return DroppingItemList.Count;
        }
    }

    /// <summary>
    /// Row and Column read from the LevelLoader singleton on each access and are not cached here.
    /// </summary>
    public int Row {
        get { return LevelLoader.Instance.row; }
    }
    public int Column {
        get { return LevelLoader.Instance.column; }
    }

    /// <summary>
    /// The property has the same name as its type, so global:: names the type when reaching its
    /// static Instance.
    /// </summary>
    public LevelLoader LevelLoader {
        get { return global::LevelLoader.Instance; }
    }

    /// <summary>
    /// True when no target has an amount above zero, which includes an empty target list.
    /// </summary>
    public bool IsAllTargetComplete () {
        if (LevelLoader.Instance.gameTargetData.Find (delegate (GameTarget a) { return a.amount > 0; }) == null)
            return true;
        return false;
    }

    public bool TimeBombTimeOver {
        get { return timeBombTimeOver; }
        set { timeBombTimeOver = value; }
    }
    /// <summary>
    /// Builds a weighted pool from which new item types are drawn. Each base cookie colour goes in
    /// 20 times, and each ratio entry adds more copies. BonusTime returns the fixed bonus list
    /// instead.
    /// </summary>
    public List<ItemType> ItemTypeGenerateRatioList {
        get {
            int colorCount = LevelLoader.Instance.ColorCount;
            if (this.state == GameState.BonusTime) {
                return itemTypeGenerateRatioBounusList;
            }
            if (itemTypeGenerateRatioList == null) {
                itemTypeGenerateRatioList = new List<ItemType> ();

                //基础的12种糖果
                for (int index = 0; index < 20; index++) {
                    // Example: ColorCount 4 gives Cookie1 to Cookie4 twenty times each, 80
                    // entries. Enum.Parse throws if ItemType has no member of the built name.
                    for (int i = 0; i < colorCount; i++) {
                        itemTypeGenerateRatioList.Add ((ItemType) Enum.Parse (typeof (ItemType), "Cookie" + (i + 1)));
                    }
                }

                //随机几率
                foreach (var pair in LevelLoader.Instance.ratioDict) {
                    // The last character of the key must be a digit. That digit decides the colour
                    // gate, and this int.Parse is outside the try below.
                    int type = int.Parse (pair.Key[pair.Key.Length - 1].ToString ());
                    // Example: a key ending in '2' is skipped unless ColorCount is at least 3.
                    if (type + 1 > colorCount) {
                        continue;
                    }
                    // These two keys only join the pool when the level has a Cat target.
                    if (pair.Key == "radio_fruit_12" || pair.Key == "radio_fruit_13") {
                        if (LevelLoader.Instance.gameTargetData.Find (a => a.type == TargetType.Cat) == null) {
                            continue;
                        }
                    }
                    // A value of zero or less adds nothing.
                    if (pair.Value > 0) {
                        // Higher values add fewer copies: a value of 25 adds the mapped type 4
                        // times and a value of 100 adds it once.
                        for (int i = 0; i < 100 / pair.Value; i++) {
                            // The try covers only the lookup. A key missing from
                            // Configure.ratioConfigItemTypeDict logs an error once per loop pass,
                            // and the loop goes on without adding it. Types mapped to
                            // ItemType.None are left out.
                            try {
                                if (Configure.ratioConfigItemTypeDict[pair.Key] != ItemType.None) {
                                    itemTypeGenerateRatioList.Add (Configure.ratioConfigItemTypeDict[pair.Key]);
                                }
                            } catch (Exception) {
                                Debug.LogError ("Item Ratio is ERROR, ItemKey:" + pair.Key);
                            }

                        }

                    }
                }
            }
            return itemTypeGenerateRatioList;
        }
    }

    /// <summary>
    /// Every set that leaves the count at zero or below calls FindMatches, so the search starts
    /// when the last flying item lands.
    /// </summary>
    public int FlyingItem {
        get { return flyingItem; }
        set {
            flyingItem = value;
            // An assignment of zero when the count is already zero also triggers a search.
            if (flyingItem <= 0) {
                FindMatches ();
            }

        }
    }

    /// <summary>
    /// Writes the backing field, not MoveLeft, so no "UI_Refresh" broadcast is sent. The top bar is
    /// updated through its own DecreaseMoves call instead.
    /// </summary>
    void DecreaseMoveLeft () {
        this.moveLeft -= 1;
        this.topUI.DecreaseMoves ();
    }

    #region Start

    /// <summary>
    /// Fallback lookups for references left unset, done in Awake so they exist before Start and the
    /// first Update.
    /// </summary>
    void Awake () {
        if (boosterUI == null)
            boosterUI = GameObject.Find ("Booster").GetComponent<Booster> ();

        if (newbieHelpUI == null) {
            newbieHelpUI = FindObjectOfType<UINewbieHelp> ();
        }
    }

    // Use this for initialization
    void Start () {

        // Start sets the level values before building the board; MoveLeft and TimeLeft go through
        // their properties, so each sends a "UI_Refresh".
        AudioManager.Instance.PlayBGMGame ();

        //赋初始值
        MoveLeft = LevelLoader.Instance.moves;
        timeMode = LevelLoader.Instance.timeMode;
        TimeLeft = LevelLoader.Instance.timeTotal;
        // Set before the board is built, so ChargePoint uses the level's charge need from the
        // first set onward.
        MagicChargeNeed = LevelLoader.Instance.magicChargePoint;
        // Board generation, property setup and removal of starting matches run in this order.
        GenerateBoard ();
        InitProperties ();
        GenerateNoMatches ();
        targetUI.Init ();

        ///自己创建的爆炸相关方法
        bombPunch = new TweenPunchStruct (0.56f, 3);
        // These replace any values set in the inspector at Start.
        bombPower = 1.0f;

        //============Events============
        if (timeMode)
            InvokeRepeating ("TimeModeTimer", 1f, 1f);

        // Help runs only on the player's current frontier level, 0.4 s after StartGame so that it
        // opens once the game has started.
        if (LevelLoader.Instance.hasHelp && LevelLoader.Instance.level == GameDataManager.Instance.LevelProgress) {
            Invoke ("StartNewbieHelp", 2.6f); //当游戏说明显示结束时开始帮助
        }
        // Invoke calls methods by name string, so renaming StartGame or StartNewbieHelp stops
        // these calls without any compile error.
        Invoke ("StartGame", 2.2f);

        //游戏开始弹出目标弹窗
        popupTargetUI.Show ();
        SetNextHintTime ();
    }

    #endregion

    #region Update

    /// <summary>
    /// Update follows a fixed order each frame: mission timer, board movement, the tutorial click,
    /// then an early exit. After that come hints, the UI-over-pointer check, Escape, and then
    /// normal or booster input.
    /// </summary>
    public void Update () {
        //Find if the mission is complete
        checkMissionResultTimer += Time.deltaTime;
        // Time is summed per frame, so the check runs about every 2 s, even while the game is
        // paused or over.
        if (checkMissionResultTimer > CheckMissionResultInterval) {
            MissionResultCheck ();
            checkMissionResultTimer = 0;
        }

        //Mtouch invalid
        if (Input.multiTouchEnabled) {
            // Multi-touch is forced off every frame, so only one touch drives the board.
            Input.multiTouchEnabled = false;
        }

        timerCollectCollectable += Time.deltaTime;
        // Items move and collectables are checked only in these states and only while no magic
        // charge is playing.
        if (this.state == GameState.None || this.state == GameState.BonusTime || this.state == GameState.NoMatchesRegenerate) {
            if (!inMagicCharging) {
                UpdateItemsPosition (Time.deltaTime);
            }
            if (timerCollectCollectable > intervalCollectCollectable) {
                CollectCollectable ();
                timerCollectCollectable = 0f;
            }

        }

        //=========点击帮助特效进行消除======
        if (LevelLoader.Instance.hasHelp && inNewbieHelp) {
            // Resetting the hint timer every frame keeps hints from starting while the tutorial
            // runs. Note that this branch uses uiCamera, while normal play uses Camera.main.
            SetNextHintTime ();
            if (Input.GetMouseButtonDown (0)) {
                // Physics2D.OverlapPoint returns the 2D collider under the pointer, or null when
                // there is none.
                Collider2D col = Physics2D.OverlapPoint (uiCamera.ScreenToWorldPoint (Input.mousePosition));
                if (col != null) {
                    Item item = col.gameObject.GetComponent<Item> ();
                    if (item != null) {
                        //===Magic===
                        if (item.Movable () && (item.CanSingleClick () || boosterUI.boosterType != BoosterType.None) && LevelLoader.Instance.helpMagicPoint == new Vector2 (item.node.i, item.node.j) && item.movableOil == null && !item.dropping && !item.destroying && !item.swapping) {
                            var newbieHelp = FindObjectOfType<UINewbieHelp> ();
                            // Until the help panel records the magic button click, this returns
                            // from Update for the whole frame, so hints and other input are
                            // skipped too.
                            if (!newbieHelp.clickedMagic)
                                return;
                            inNewbieHelp = false; //这行一定不能放到if中
                            newbieHelp.Close (); //这行一定不能放到if中
                            AudioManager.Instance.PlaySoundSwitch ();
                            if (boosterUI.boosterType == BoosterType.SameDestroy) {
                                StartCoroutine (OnMagicSame (item));
                            } else if (boosterUI.boosterType == BoosterType.BombDestroy) {
                                StartCoroutine (OnMagicBomb (item));
                            } else StartCoroutine (OnMagicHammer (item));
                            // A match search is queued 0.3 s after the tutorial booster starts.
                            Invoke ("FindMatches", 0.3f);
                        } else if (item.Movable () && item.movableOil == null && !item.dropping && !item.destroying && item.GetNextNodeContainer () == null &&
                            !item.swapping && item.CanSwap () && LevelLoader.Instance.helpPointsList.Contains (new Vector2 (item.node.i, item.node.j))) {
                            // The swap step only lets the player drag cells listed in
                            // helpPointsList.
                            AudioManager.Instance.PlaySoundSwitch ();
                            previourClickItem = item;
                            item.drag = true;
                            item.mousePosition = item.GetMousePosition ();
                        }
                    }
                }
            } else if (Input.GetMouseButtonUp (0)) {
                // On release, the drag flag is cleared only on the item under the pointer.
                Collider2D col = Physics2D.OverlapPoint (uiCamera.ScreenToWorldPoint (Input.mousePosition));
                if (col != null) {
                    Item item = col.gameObject.GetComponent<Item> ();
                    if (item != null && item.Movable () && item.movableOil == null) {
                        item.drag = false;
                    }
                }
            }
        }
        // The rest of the frame is skipped while a rainbow blast is enlarging and whenever no
        // moves remain, whatever the time mode.
        if (inRainbowDestroy || this.MoveLeft <= 0) //彩球消除放大瞬间/关卡没结束之前
        {
            return;
        }

        //Hint Move
        if (nextHintTime < Time.time) //如果超过给玩家提示的时间
        {
            // Runs every frame after the deadline until something calls SetNextHintTime.
            PlayHintAnim ();
        }

        // On Android, a touch over UI is only filtered for a single finger in its Began phase.
        // Elsewhere, the mouse pointer check applies.
        if (Application.platform == RuntimePlatform.Android) {
            if (Input.touchCount == 1) {
                if (Input.GetTouch (0).phase == TouchPhase.Began) {
                    if (EventSystem.current.IsPointerOverGameObject (Input.GetTouch (0).fingerId))
                        return;
                }
            }
        } else if (EventSystem.current.IsPointerOverGameObject ()) {
            // A pointer over a UI element ends the frame here, so board clicks never reach through
            // menus.
            return;
        }

        // Escape opens the pause panel, but not during the tutorial, bonus time, a loss or a win,
        // and not when the panel is already open.
        if (Input.GetKeyDown (KeyCode.Escape) && !inNewbieHelp) {
            if (this.state == GameState.BonusTime || this.state == GameState.GameFailed || this.state == GameState.GameWin) {
                return;
            }
            if (!this.pauseUI.isShow) {
                AudioManager.Instance.PlaySoundButtonClick ();
                this.pauseUI.Show ();
            }
        }

        //没有使用道具的情况
        if (boosterUI.boosterType == BoosterType.None) {
            // Player input in normal play is only taken when the board is idle.
            if (this.state == GameState.None) {
                if (Input.GetMouseButtonDown (0)) {
                    // A second press within clickInterval activates the item through OnClick
                    // without checking CanSingleClick or swapping.
                    if (Time.time - clickTime < clickInterval) {
                        //doubleClick
                        Collider2D col = Physics2D.OverlapPoint (Camera.main.ScreenToWorldPoint (Input.mousePosition));
                        // The double-click path needs a movable item with no movable oil that is
                        // neither dropping nor destroying.
                        if (col != null) {
                            Item item = col.gameObject.GetComponent<Item> ();
                            if (item != null && item.Movable () && item.movableOil == null && !item.dropping && !item.destroying) {
                                AudioManager.Instance.PlaySoundSwitch ();
                                SetNextHintTime ();
                                item.OnClick ();
                            }
                        }
                    } else {
                        // A single press always gives feedback first: a scale shake for a movable
                        // item, or a sound plus a position shake for a fixed one.
                        Collider2D col = Physics2D.OverlapPoint (Camera.main.ScreenToWorldPoint (Input.mousePosition));
                        if (col != null) {
                            Item item = col.gameObject.GetComponent<Item> ();
                            if (item != null) {
                                if (item.Movable ()) {
                                    ShakeItemScale (item);

                                } else {
                                    AudioManager.Instance.PlaySoundNoSwap ();
                                    ShakeItemPosition (item);
                                }
                                // An item that reacts to a single click fires now. Otherwise a
                                // swappable idle item, not waiting to move along a road, starts a
                                // drag.
                                if (item.Movable () && item.movableOil == null && item.CanSingleClick () && !item.dropping && !item.destroying && !item.swapping) {
                                    AudioManager.Instance.PlaySoundSwitch ();
                                    item.OnClick ();
                                } else if (item.Movable () && item.movableOil == null && !item.dropping && !item.destroying &&
                                    !item.swapping && item.CanSwap () && !roadMoveItemList.Contains (item) && !item.prepareToMove) {
                                    SetNextHintTime ();
                                    previourClickItem = item;
                                    AudioManager.Instance.PlaySoundSwitch ();
                                    item.drag = true;
                                    item.mousePosition = item.GetMousePosition ();
                                }
                            }
                        }
                    }
                    // Recorded after both branches, which measures the next press from this one.
                    clickTime = Time.time;

                } else if (Input.GetMouseButtonUp (0)) {
                    // Release clears the drag on the pressed item first, then on the item under
                    // the pointer.
                    if (previourClickItem != null) {
                        previourClickItem.drag = false;
                    }
                    Collider2D col = Physics2D.OverlapPoint (Camera.main.ScreenToWorldPoint (Input.mousePosition));
                    if (col != null) {
                        Item item = col.gameObject.GetComponent<Item> ();
                        if (item != null && item.Movable () && item.movableOil == null) {
                            item.drag = false;
                        }
                    }
                }
                // Both keys work in any idle normal play, with no check of debugMode. R reshuffles
                // the board, and UpArrow adds 5 moves to the top bar and to MoveLeft.
                if (Input.GetKeyDown (KeyCode.R)) {
                    StartCoroutine (NoMatchesRegenerateCoroutine ());
                }

                //增加5步
                if (Input.GetKeyDown (KeyCode.UpArrow)) {
                    this.topUI.IncreaseMoves (5);
                    this.MoveLeft += 5;
                }
            }
        }
        //使用道具的情况
        else {
            //只是禁用道具操作,不影响无棋可走(脱离道具的消除)
            if (!GameDataManager.Instance.TestMode) {
                // Outside TestMode, booster taps wait until nothing is dropping or being
                // destroyed; both counts prune destroyed items first.
                if (DroppingItem > 0 || DestroyingItem > 0) {
                    return;
                }
            }
            //当使用单一糖果消除道具的情况
            if (boosterUI.boosterType == BoosterType.SingleDestroy && this.state == GameState.None) {
                // The hammer accepts destroyable items, rainbow cookies, firefly boxes and
                // factories, but never a collectable.
                if (Input.GetMouseButtonDown (0)) {
                    Collider2D col = Physics2D.OverlapPoint (Camera.main.ScreenToWorldPoint (Input.mousePosition));
                    if (col != null) {
                        Item item = col.gameObject.GetComponent<Item> ();
                        if (item != null && !item.IsCollectable ()) {
                            if (item.Destroyable () || item.IsCookieRainbow () || item.IsFireflyBox () || item.IsFactory ()) {
                                SetNextHintTime ();
                                StopHintAnim ();
                                StartCoroutine (OnMagicHammer (item));
                            }
                        }
                    }
                }
            }
            //当使用炸弹摧毁道具的
            else if (boosterUI.boosterType == BoosterType.BombDestroy && this.state == GameState.None) {
                // The bomb takes the same targets as the hammer except rainbow cookies, and it
                // also rejects items already being destroyed.
                if (Input.GetMouseButtonDown (0)) {
                    Collider2D col = Physics2D.OverlapPoint (Camera.main.ScreenToWorldPoint (Input.mousePosition));
                    if (col != null) {
                        Item item = col.gameObject.GetComponent<Item> ();
                        if (item != null && !item.IsCollectable () && !item.destroying) {
                            if (item.Destroyable () || item.IsFireflyBox () || item.IsFactory ()) {
                                SetNextHintTime ();
                                StopHintAnim ();
                                StartCoroutine (OnMagicBomb (item));
                            }
                        }
                    }
                }
            }
            //当使用相同糖果消除工具是
            else if (boosterUI.boosterType == BoosterType.SameDestroy && this.state == GameState.None) {
                if (Input.GetMouseButtonDown (0)) {
                    Collider2D col = Physics2D.OverlapPoint (Camera.main.ScreenToWorldPoint (Input.mousePosition));
                    if (col != null) {
                        Item item = col.gameObject.GetComponent<Item> ();
                        if (item != null) {
                            // The same-colour booster only accepts fruit or time bombs.
                            if (item.IsFruit () || item.IsTimebomb ()) {
                                SetNextHintTime ();
                                StopHintAnim ();
                                // Use is reported to AndroidSDKManager with "prop_same" before the
                                // coroutine starts.
                                AndroidSDKManager.Instance.Use ("prop_same");
                                StartCoroutine (OnMagicSame (item));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called on most player actions, so the hint only shows after hintInterval seconds with no
    /// input.
    /// </summary>
    public void SetNextHintTime () {
        //记录下次提示的时间
        nextHintTime = Time.time + hintInterval;
        //打断提示播放
        playingHintAnim = false;
    }
    #endregion

    /// <summary>
    /// Invoke cannot start a coroutine, so this wrapper lets Start schedule StartGameCoroutine by
    /// name.
    /// </summary>
    public void StartGame () {
        StartCoroutine (StartGameCoroutine ());
    }
}
