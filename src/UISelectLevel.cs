/*
 * Runs a two-level level picker. It shows a strip of level groups of 48 levels each, and tapping a
 * group shows a strip of pages of 16 level buttons for that group. A horizontal drag on either
 * strip moves it one 530-unit step with a 0.3 s tween, and the shared inDrag flag blocks further
 * swipes and group taps until the tween ends and the dots are redrawn. The current group and page
 * indices drive item numbering, lock state and dots. Start can restore both indices from the last
 * played level through GameDataManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Collections.Generic;
using Newtonsoft.Json;

public class UISelectLevel : MonoBehaviour
{
	public GameObject bigLevelDotContainer;
	public GameObject levelDotGoTemplate;
	public Sprite dotSelect;
	public Sprite dotDeselect;
	public GameObject uiLevelItemPrefabNew;
	/// <summary>
	/// Set while either strip's page tween runs. Both drag handlers and the group tap return early
	/// while it is set, so one swipe moves at most one step.
	/// </summary>
	bool inDrag = false;

	/// <summary>
	/// Filled from the Image children of LevelGroup/Dots after SetupLevelGroup adds one dot per
	/// group, and indexed by curLevelGroupIndex.
	/// </summary>
	Image[] levelGroupDots;
	public Image[] smallLevelGroupDots;

	public GameObject levelGroupGo;
	public GameObject levelGroupContent;
	/// <summary>
	/// Index of the shown group, kept between 0 and bigLevelNum - 1 by the drag bounds; group g
	/// covers levels g*48+1 to g*48+48.
	/// </summary>
	int curLevelGroupIndex = 0;
	public int CurLevelGroupIndex {
		get { return curLevelGroupIndex; }
		set { curLevelGroupIndex = value; }
	}
	/// <summary>
	/// Index of the shown page inside the group; page p of group g starts at level g*48 + p*16 + 1.
	/// </summary>
	int curSmallGroupIndex = 0;
	public int CurSmallGroupIndex {
		get { return curSmallGroupIndex; }
		set { curSmallGroupIndex = value; }
	}

	public GameObject smallLevelGroupGo;
	public GameObject smallLevelGroupContent;

	public Vector3 levelGroupOriginPosition;
	/// <summary>
	/// Captured in SetupSmallLevelGroup from the scene layout, and written back each time a group
	/// is opened so the page strip starts on page 0.
	/// </summary>
	public Vector3 smallLevelContentOriginPosition;

	Transform levelItemContainer;
	GameObject levelItemPrefab;
	List<UILevelItem2> levelItems = new List<UILevelItem2>();
	InputField inputField;
	public Button btnFreeCoin;
	Button btnGo;
	Button btnReturn;
	Button btnBuyCoin;

	Vector3 bigLevelContentInitialPos = new Vector3(182.51f, 0, 0);
	/// <summary>
	/// Width of one group step: each swipe moves the group content by exactly this much, and
	/// GetBigLevelContentPos offsets by multiples of it.
	/// </summary>
	float bigLevelContentPositionInterval = 530;

	Vector3 smallLevelContentInitialPos = new Vector3(21f, -9f, 0);
	/// <summary>
	/// Width of one page step, used the same way by the page swipe and GetSmallLevelContentPos.
	/// </summary>
	float smallLevelContentPositionInterval = 530;

	public Sprite[] groupNames;
	public Sprite[] groupImages;
	public GameObject levelGroupItem;
	public GameObject levelGroupItemCurrent;
	public GameObject levelGroupItemPrevious;
	public GameObject levelGroupItemNext;

	public Image groupImage;
	public Text txtCointCount;
	public Ease ease;
	public Ease groupDragEase;
	
	Tweener tweenerLevelGroupImage;

	void Awake()
	{
		levelItemContainer = transform.Find("Scroll View/Viewport/Content").transform;
		levelItemPrefab = Resources.Load("Prefabs/UI/ButtonLevelSelectItem") as GameObject;

		inputField = transform.Find("InputField").GetComponent<InputField>();
		inputField.onValueChanged.AddListener(OnChange);

		btnGo = transform.Find("InputField/Button").GetComponent<Button>();
		btnGo.onClick.AddListener(OnBtnGoClick);

		btnReturn = transform.Find("Top/ButtonReturn").GetComponent<Button>();
		btnReturn.onClick.AddListener(OnBtnReturn);

		btnFreeCoin = transform.Find("Top/ButtonFreeCoin").GetComponent<Button>();

		// The free-coin button is enabled only if a video is available when the screen wakes. Its
		// click handler checks again and disables the button when no video is available by then.
		btnFreeCoin.interactable = false;
		if (AndroidSDKManager.Instance.HasVideo())
		{
			btnFreeCoin.interactable = true;
		}

		btnFreeCoin.onClick.AddListener(() =>
		{
			if (AndroidSDKManager.Instance.HasVideo())
			{
				AndroidSDKManager.Instance.Use("video_main");
				AndroidSDKManager.Instance.ShowVideo(true, btnFreeCoin);
			}
			else
			{
				btnFreeCoin.interactable = false;
			}
		});

		btnBuyCoin = transform.Find("Top/Coin/Button").GetComponent<Button>();
		btnBuyCoin.onClick.AddListener(() =>
		{
			UIManager.Instance.ShowPanel(UIType.Store);
		});

		// The groups and pages must be built here, before Start, which reads levelGroupContent,
		// smallLevelGroupContent and the dot arrays set up by these calls.
		SetupLevelGroup();
		SetupSmallLevelGroup();
		RefreshView();

	}

	public void RefreshView()
	{
		txtCointCount.text = GameDataManager.Instance.CoinCount.ToString();
	}

	/// <summary>
	/// Both Escape and the return button come here. With the page strip hidden, spine objects are
	/// handed back to SpriteSpineManager before the Splash scene replaces this one. Otherwise this
	/// only swaps the strips back and redraws the page dots.
	/// </summary>
	void OnBtnReturn()
	{
		if (!smallLevelGroupGo.activeSelf)
		{
			SpriteSpineManager.Instance.RecircleAllUsingSpineObject();
			// The handler unsubscribes itself on the first load, so it runs once per return.
			SceneManager.sceneLoaded += OnSceneLoaded;
			SceneManager.LoadScene("Splash");
		}
		else
		{
			smallLevelGroupGo.gameObject.SetActive(false);
			levelGroupGo.gameObject.SetActive(true);
			DeselctAllSmallLevelDots();
			smallLevelGroupDots[curSmallGroupIndex].sprite = dotSelect;
		}
	}

	void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	/// <summary>
	/// Finds the page strip content, records its start position and hooks each page child to the
	/// page swipe handler. Level buttons added later hook themselves through EXButton.DragCallback.
	/// </summary>
	void SetupSmallLevelGroup()
	{
		smallLevelGroupContent = smallLevelGroupGo.transform.Find("Content").gameObject;
		smallLevelContentOriginPosition = smallLevelGroupContent.GetComponent<RectTransform>().localPosition;

		for (int i = 0; i < smallLevelGroupContent.transform.childCount; i++)
		{
			Transform trans = smallLevelGroupContent.transform.GetChild(i);
			UUIEventListener.Get(trans.gameObject).OnDragEvent += OnSmallLevelGroupDrag;
		}
	}

	/// <summary>
	/// Moves the page strip by one page. A negative delta.x (drag left) goes to the next page, and
	/// a positive one goes to the previous page.
	/// </summary>
	void OnSmallLevelGroupDrag(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (inDrag)
		{
			return;
		}

		// Movement under 10 units in one drag event is not treated as a swipe.
		if (Mathf.Abs(eventData.delta.x) < 10)
		{
			return;
		}

		float deltaX = eventData.delta.x;
		if (deltaX < 0)
		{
			// Index of the first level of the next 16-level page, 1-based. With group 0 and page 1
			// this is 0*48 + 2*16 + 1 = 33; a left swipe is refused when that level would be
			// beyond the last level.
			int checkLevelNum = curLevelGroupIndex * 3 * 16 + (curSmallGroupIndex + 1) * 16 + 1;
			if (checkLevelNum > GameDataManager.Instance.totalLevelNum)
			{
				return;
			}
		}

		// A left swipe on the last page child, or a right swipe on page 0, does nothing. This
		// keeps curSmallGroupIndex inside the page children.
		if (eventData.delta.x <= 0 && curSmallGroupIndex >= smallLevelGroupContent.transform.childCount - 1)
		{
			return;
		}

		if (eventData.delta.x >= 0 && curSmallGroupIndex <= 0)
		{
			return;
		}

		inDrag = true;

		Vector3 newPosition = smallLevelGroupContent.GetComponent<RectTransform>().localPosition;

		newPosition.x += deltaX < 0 ? -smallLevelContentPositionInterval : smallLevelContentPositionInterval;
		smallLevelGroupContent.GetComponent<RectTransform>().DOLocalMove(newPosition, 0.3f).SetEase(Ease.Linear).onComplete = () =>
		{
			inDrag = false;
			DeselctAllSmallLevelDots();
			smallLevelGroupDots[curSmallGroupIndex].sprite = dotSelect;
		};
		// The index changes at once, before the tween ends, so the completion callback above
		// lights the dot of the new page.
		curSmallGroupIndex += deltaX < 0 ? 1 : -1;

	}

	void DeselctAllSmallLevelDots()
	{
		for (int i = 0; i < smallLevelGroupDots.Length; i++)
		{
			smallLevelGroupDots[i].sprite = dotDeselect;
		}
	}
	int bigLevelNum;
	public GameObject bigLevelPrefab;

	/// <summary>
	/// Gives each group card a looping spine animation under ImageGroup/SpinePoint. The skin comes
	/// from the group's entry in bigLevelInfos, or entry 0 when there are fewer infos than groups,
	/// so bigLevelInfos must not be empty. Start calls this 0.09 s after it runs.
	/// </summary>
	void SetupLevelGroupSpineAnim()
	{
		levelGroupContent = levelGroupGo.transform.Find("Content").gameObject;

		for (int i = 0; i < bigLevelNum; i++)
		{
			Transform groupItem = listBigLevelGameObjects[i].transform;
			Transform spinePoint = groupItem.Find("ImageGroup").Find("SpinePoint");
			string spineSkeletonName = bigLevelInfos.Count > i ? bigLevelInfos[i].SpineSkinName : bigLevelInfos[0].SpineSkinName;
			GameObject spineObject = SpriteSpineManager.Instance.GetSpine("Prefabs/SpineAnim/SpineImageGroup", spineSkeletonName, "animation");
			spineObject.transform.SetParent(spinePoint);
			spineObject.transform.localPosition = Vector3.zero;
			spineObject.transform.localScale = Vector3.one;
			spineObject.GetComponent<SpinePoolObject>().SetAnimation("animation", true);
		}
	}
	public List<BigLevelInfo> bigLevelInfos = new List<BigLevelInfo>();
	List<GameObject> listBigLevelGameObjects = new List<GameObject>();
	/// <summary>
	/// Builds one card and one dot per 48 levels; with 100 levels, 100/48 = 2.08 rounds up to 3
	/// groups. Each card gets its title, its lock state from LevelProgress, drag hooks on both its
	/// background and its image button, and a tap that opens its pages.
	/// </summary>
	void SetupLevelGroup()
	{
		levelGroupContent = levelGroupGo.transform.Find("Content").gameObject;

		bigLevelNum = Mathf.CeilToInt((float)GameDataManager.Instance.totalLevelNum / (4 * 12));

		for (int i = 0; i < bigLevelNum; i++)
		{
			GameObject gBigLevel = Instantiate(bigLevelPrefab, levelGroupContent.transform);
			string bigLevelName = bigLevelInfos.Count > i ? bigLevelInfos[i].Name : bigLevelInfos[0].Name;
			gBigLevel.transform.Find("Level_Title_Text").GetComponent<Text>().text = bigLevelName;
			// Each group starts with the lock of its first level; a swipe onto it sets it again.
			bool locked = (i * 4 * 12 + 1) > GameDataManager.Instance.LevelProgress;
			gBigLevel.transform.Find("button_group_lock").gameObject.SetActive(locked);
			gBigLevel.transform.Find("ImageGroup").GetComponent<Button>().interactable = !locked;
			listBigLevelGameObjects.Add(gBigLevel);

			Instantiate(levelDotGoTemplate, bigLevelDotContainer.transform);
		}

		levelGroupDots = transform.Find("LevelGroup/Dots").GetComponentsInChildren<Image>();

		for (int i = 0; i < levelGroupContent.transform.childCount; i++)
		{
			Transform trans = levelGroupContent.transform.GetChild(i);
			UUIEventListener.Get(trans.gameObject).OnDragEvent += OnLevelGroupDrag;
			// The image is a button, so its EXButton also forwards drags to the same swipe
			// handler.
			trans.Find("ImageGroup").GetComponent<EXButton>().DragCallback += OnLevelGroupDrag;
			trans.Find("ImageGroup").GetComponent<Button>().onClick.AddListener(OnLevelGroupClick);
		}

		DeselctAllDots();
		levelGroupDots[curLevelGroupIndex].sprite = dotSelect;
	}

	/// <summary>
	/// Swaps to the page strip and rebuilds the level buttons for curLevelGroupIndex. Old items are
	/// destroyed, the strip returns to page 0 and each page child gets up to 16 buttons numbered
	/// g*48 + j*16 + i + 1. For example, group 1, page 2, slot 0 is 48 + 32 + 1 = 81. Numbers past
	/// totalLevelNum are skipped, so the last pages can be short or empty.
	/// </summary>
	void OnLevelGroupClick()
	{
		if (inDrag)
		{
			return;
		}

		levelGroupGo.gameObject.SetActive(false);
		smallLevelGroupGo.gameObject.SetActive(true);

		foreach (UILevelItem2 item in levelItems)
		{
			Destroy(item.gameObject);
		}
		levelItems.Clear();

		smallLevelGroupContent.GetComponent<RectTransform>().localPosition = smallLevelContentOriginPosition;
		curSmallGroupIndex = 0;

		for (int j = 0; j < smallLevelGroupContent.transform.childCount; j++)
		{
			Transform page = smallLevelGroupContent.transform.GetChild(j);

			for (int i = 0; i < 16; i++)
			{
				int curNum = curLevelGroupIndex * 3 * 16 + j * 16 + i + 1;
				if (curNum > GameDataManager.Instance.totalLevelNum)
				{
					continue;
				}
				if (curNum > GameDataManager.Instance.totalLevelNum)
				{
					continue;
				}
				GameObject levelItem = Instantiate(uiLevelItemPrefabNew, page);
				levelItem.GetComponent<UILevelItem2>().Set(curNum);
				levelItem.GetComponent<EXButton>().DragCallback += OnSmallLevelGroupDrag;
				levelItems.Add(levelItem.GetComponent<UILevelItem2>());
			}
		}
		DeselctAllSmallLevelDots();
		smallLevelGroupDots[curSmallGroupIndex].sprite = dotSelect;
	}

	void DeselctAllDots()
	{
		for (int i = 0; i < levelGroupDots.Length; i++)
		{
			levelGroupDots[i].sprite = dotDeselect;
		}
	}

	/// <summary>
	/// Moves the group strip one group, like the page handler, then sets the lock of the card now
	/// shown from the current LevelProgress.
	/// </summary>
	void OnLevelGroupDrag(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (inDrag)
		{
			return;
		}

		float deltaX = eventData.delta.x;

		if (Mathf.Abs(eventData.delta.x) < 10)
		{
			return;
		}

		// These bounds keep curLevelGroupIndex between 0 and bigLevelNum - 1, so the list index
		// below stays in range.
		if (eventData.delta.x <= 0 && curLevelGroupIndex >= (bigLevelNum - 1))
		{
			return;
		}

		if (eventData.delta.x >= 0 && curLevelGroupIndex <= 0)
		{
			return;
		}

		inDrag = true;

		Vector3 newPosition = levelGroupContent.GetComponent<RectTransform>().localPosition;
		newPosition.x += deltaX < 0 ? -bigLevelContentPositionInterval : bigLevelContentPositionInterval;
		levelGroupContent.GetComponent<RectTransform>().DOLocalMove(newPosition, 0.3f).SetEase(Ease.Linear).onComplete = () =>
		{
			inDrag = false;
			DeselctAllDots();
			levelGroupDots[curLevelGroupIndex].sprite = dotSelect;
		};
		curLevelGroupIndex += deltaX < 0 ? 1 : -1;

		Transform groupItem = listBigLevelGameObjects[CurLevelGroupIndex].transform;

		if (groupItem == null)
		{
			return;
		}

		// A group stays locked until its first level is reached. For group 1 that is level 49, so
		// LevelProgress 48 keeps it locked and 49 unlocks it.
		if ((curLevelGroupIndex * 4 * 12 + 1) > GameDataManager.Instance.LevelProgress)
		{
			groupItem.Find("button_group_lock").gameObject.SetActive(true);
			groupItem.Find("ImageGroup").GetComponent<EXButton>().Interactable = false;
			groupItem.Find("ImageGroup").GetComponent<Button>().interactable = false;
		}
		else
		{
			groupItem.Find("button_group_lock").gameObject.SetActive(false);
			groupItem.Find("ImageGroup").GetComponent<Button>().interactable = true;
		}
	}

	/// <summary>
	/// Exchanges the two caller variables through ref.
	/// </summary>
	public void SwapGameObject(ref GameObject g1, ref GameObject g2)
	{
		GameObject temp = g1;
		g1 = g2;
		g2 = temp;
	}

	/// <summary>
	/// Loads the level number typed in the input field. The loading flag stops a second tap from
	/// starting another load before the Play scene is up.
	/// </summary>
	void OnBtnGoClick()
	{
		AudioManager.Instance.PlaySoundButtonClick();
		if (LevelLoader.Instance.loading)
		{
			return;
		}

		// Empty or non-numeric text loads nothing.
		int level;
		if (!int.TryParse(inputField.text, out level))
		{
			return;
		}
		LevelLoader.Instance.LoadLevel(level);
		LevelLoader.Instance.loading = true;
		Transition.LoadLevel("Play");
	}

	/// <summary>
	/// Every change that parses as an integer also sets LevelLoader.fxBurstCount; any other text
	/// leaves it unchanged.
	/// </summary>
	void OnChange(string text)
	{
		int burstCount;
		if (int.TryParse(text, out burstCount))
		{
			LevelLoader.Instance.fxBurstCount = burstCount;
		}
	}

	public Vector3 SmallLevelGroupContentLocalPosition
	{
		get { return smallLevelGroupContent.GetComponent<RectTransform>().localPosition; }
	}

	/// <summary>
	/// Maps a 1-based level to its group and sets CurLevelGroupIndex as a side effect. Level 50
	/// gives (50-1)/48 = 1, so the result is the saved start position moved 530 units left. Integer
	/// division puts levels 1 to 48 in group 0.
	/// </summary>
	public Vector3 GetBigLevelContentPos(int levelNum)
	{
		int curGroupIndex = (levelNum - 1) / (4 * 12);
		CurLevelGroupIndex = curGroupIndex;
		return GameDataManager.Instance.bigLevelGroupContentInitialPosition - new Vector3(curGroupIndex * bigLevelContentPositionInterval, 0, 0);
	}
	/// <summary>
	/// Maps a level to its page inside its group and sets CurSmallGroupIndex as a side effect.
	/// Level 83 gives (83-1)%48 = 34 and 34/16 = 2, which is page 2 with an offset of 1060 units.
	/// </summary>
	public Vector3 GetSmallLevelContentPos(int levelNum)
	{
		int smallLevelNum = (levelNum - 1) % (4 * 12);
		int curSmallGroupIndex = smallLevelNum / 16;
		CurSmallGroupIndex = curSmallGroupIndex;
		return GameDataManager.Instance.smallLevelGroupContentInitialPosition - new Vector3(curSmallGroupIndex * smallLevelContentPositionInterval, 0, 0);
	}

	void Start()
	{

		AndroidSDKManager.Instance.ShowBanner();
		AudioManager.Instance.PlayBGMMenu();
		Messenger.AddListener("UI_Refresh", RefreshView);

		// Both strip start positions are stored in GameDataManager only the first time this runs.
		// Later target positions are therefore computed from the unscrolled layout.
		if (!GameDataManager.Instance.setupLevelSelectInitialPosition)
		{
			GameDataManager.Instance.setupLevelSelectInitialPosition = true;
			GameDataManager.Instance.bigLevelGroupContentInitialPosition = levelGroupContent.GetComponent<RectTransform>().localPosition;
			GameDataManager.Instance.smallLevelGroupContentInitialPosition = smallLevelGroupContent.GetComponent<RectTransform>().localPosition;
		}
		// When both saved indices are set (not -1), the screen reopens on the page strip.
		if (GameDataManager.Instance.bigLevelGroupIndex != -1 && GameDataManager.Instance.smallLevelGroupIndex != -1)
		{
			curLevelGroupIndex = GameDataManager.Instance.bigLevelGroupIndex;
			curSmallGroupIndex = GameDataManager.Instance.smallLevelGroupIndex;

			levelGroupGo.gameObject.SetActive(false);
			smallLevelGroupGo.gameObject.SetActive(true);

			foreach (UILevelItem2 item in levelItems)
			{
				Destroy(item.gameObject);
			}
			levelItems.Clear();

			// These two calls overwrite curLevelGroupIndex and curSmallGroupIndex from
			// lastPlayedLevelNumber, so the items and dots below use the indices of that level.
			levelGroupContent.GetComponent<RectTransform>().localPosition = GetBigLevelContentPos(GameDataManager.Instance.lastPlayedLevelNumber);
			smallLevelGroupContent.GetComponent<RectTransform>().localPosition = GetSmallLevelContentPos(GameDataManager.Instance.lastPlayedLevelNumber);

			for (int j = 0; j < smallLevelGroupContent.transform.childCount; j++)
			{
				Transform page = smallLevelGroupContent.transform.GetChild(j);

				for (int i = 0; i < 16; i++)
				{
					int curNum = curLevelGroupIndex * 3 * 16 + j * 16 + i + 1;
					if (curNum > GameDataManager.Instance.totalLevelNum)
					{
						continue;
					}
					GameObject levelItem = Instantiate(uiLevelItemPrefabNew, page);
					levelItem.GetComponent<UILevelItem2>().Set(curNum);
					levelItem.GetComponent<EXButton>().DragCallback += OnSmallLevelGroupDrag;
					levelItems.Add(levelItem.GetComponent<UILevelItem2>());
				}
			}
			DeselctAllDots();
			levelGroupDots[curLevelGroupIndex].sprite = dotSelect;

			DeselctAllSmallLevelDots();
			smallLevelGroupDots[curSmallGroupIndex].sprite = dotSelect;
		}
		Invoke("SetupLevelGroupSpineAnim", 0.09f);
	}

	/// <summary>
	/// Fills the flat scroll view with one button per level, labelled 1 to totalLevelNum. It moves
	/// the content to the saved scroll position when one is stored, meaning non-zero.
	/// </summary>
	void InstantiateLevelItems()
	{
		for (int i = 0; i < GameDataManager.Instance.totalLevelNum; i++)
		{
			GameObject levelItem = Instantiate(levelItemPrefab, levelItemContainer);
			levelItem.GetComponentInChildren<Text>().text = (i + 1) + "";
		}
		if (GameDataManager.Instance.scrollViewContentPos != Vector3.zero)
		{
			levelItemContainer.transform.position = GameDataManager.Instance.scrollViewContentPos;
		}
	}

	/// <summary>
	/// Escape first closes an open LevelInfo panel, and acts as the return button only when none is
	/// open.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (UIManager.Instance.GetPanel(UIType.LevelInfo))
			{
				UILevelInfo levelInfo = UIManager.Instance.GetPanel(UIType.LevelInfo).GetComponent<UILevelInfo>();
				levelInfo.ClosePanel();
			}
			else
			{
				OnBtnReturn();
			}
		}
	}
}
