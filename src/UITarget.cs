/*
 * Builds and updates the row of level goal icons. Init reads the loader's target list, creates one
 * item per goal, lays the items out side by side and records each goal's label and remaining
 * count; it needs Awake to have loaded the prefab and found the containers first. The two
 * UpdateTargetAmount overloads then refresh the counters, either from the loader's data by index
 * or by decrementing a local count per goal, and play the collect and complete animations. The
 * position helpers return world points that collected pieces fly to, and Hide fades the whole
 * group out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITarget : MonoBehaviour
{
	private GameObject targetContainer;
	private GameObject itemContainer;
	private GameObject targetItemUIPrefab;
	private CanvasGroup canvasGroup;

	public Vector3 FireflyTargetPos;
	private List<GameObject> targetItems = new List<GameObject>();
	/// <summary>
	/// These dictionaries are keyed by the GameTarget objects from the loader, so Init would throw
	/// if the same object appeared twice in the list.
	/// </summary>
	private Dictionary<GameTarget, GameObject> typeGoDict = new Dictionary<GameTarget, GameObject>();
	private Dictionary<GameTarget, Text> dictTargetText = new Dictionary<GameTarget, Text>();
	/// <summary>
	/// Counts start at each goal's amount and are decremented only by the per-goal overload,
	/// separately from the loader's data.
	/// </summary>
	private Dictionary<GameTarget, int> dictTargetCount = new Dictionary<GameTarget, int>();

	private float spacing = 1.8f;
	public float targetItemSize = 20;
	private float itemSize = 45f;
	private float itemSpace = 19f;
	private bool hide = false;

	public Vector3[] worldCorners = new Vector3[4];

	private void Awake()
	{
		targetItemUIPrefab = Resources.Load("Prefabs/UI/TargetItem") as GameObject;
		targetContainer = transform.Find("Container").gameObject;
		itemContainer = transform.Find("ItemContainer").gameObject;
		canvasGroup = GetComponent<CanvasGroup>();
		if (canvasGroup == null)
		{
			canvasGroup = gameObject.AddComponent<CanvasGroup>();
		}
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		if (hide)
		{
			if (canvasGroup.alpha > 0)
			{
				// Alpha drops by three per second, so a fully visible group fades out in about a
				// third of a second.
				canvasGroup.alpha -= Time.deltaTime * 3;
			}
		}
	}

	public void Init()
	{
		if (LevelLoader.Instance.gameTargetData != null && LevelLoader.Instance.gameTargetData.Count > 0)
		{
			int count = LevelLoader.Instance.gameTargetData.Count;
			for (int i = 0; i < LevelLoader.Instance.gameTargetData.Count; i++)
			{
				GameTarget item = LevelLoader.Instance.gameTargetData[i];
				GameObject goItem = Instantiate(targetItemUIPrefab, itemContainer.transform);
				GameObject prefab = Resources.Load(item.spritePath) as GameObject;
				goItem.transform.Find("Icon").GetComponent<Image>().sprite = prefab.GetComponent<SpriteRenderer>().sprite;
				goItem.GetComponentInChildren<Text>().text = item.amount.ToString();
				targetItems.Add(goItem);
				typeGoDict.Add(item, goItem);
				dictTargetText.Add(item, goItem.GetComponentInChildren<Text>());
				dictTargetCount.Add(item, item.amount);

				goItem.transform.localPosition = Vector3.zero;
				// Each item sits one step of itemSize plus itemSpace to the right of the one
				// before: with the defaults, item 2 is at x = 2 * 64 = 128.
				goItem.transform.localPosition += Vector3.right * (itemSize + itemSpace) * i;
				if (item.type == TargetType.Bear)
				{
					// Bear icons are given a taller 35 by 55 box instead of the prefab's icon
					// size.
					goItem.transform.Find("Icon").GetComponent<RectTransform>().sizeDelta = new Vector3(35, 55);
				}
				else if (item.type == TargetType.Firefly)
				{
					// FireflyTargetPos is set only for layouts of one to three goals: with two
					// goals it is 1.9 units left or right of the container, and with three only
					// the middle slot sets it.
					if (count == 1)
					{
						FireflyTargetPos = targetContainer.transform.position;
					}
					else if (count == 2)
					{
						if (i == 0)
						{
							FireflyTargetPos = targetContainer.transform.position + Vector3.left * 1.9f;
						}
						else
						{
							FireflyTargetPos = targetContainer.transform.position + Vector3.right * 1.9f;
						}
					}
					else if (count == 3 && i == 1)
					{
						FireflyTargetPos = targetContainer.transform.position;
					}
				}
			}
			// Moves the row left by half its width to centre it: with three items the shift is (3
			// - 1) * 64 / 2 = 64 units.
			itemContainer.transform.localPosition += Vector3.left * (count - 1) * (itemSize + itemSpace) / 2;
		}
	}

	/// <summary>
	/// Reads amounts from the loader using the same index as Init, so targetItems and
	/// gameTargetData must stay in the same order.
	/// </summary>
	public void UpdateTargetAmount()
	{
		for (int i = 0; i < targetItems.Count; i++)
		{
			GameTarget item = LevelLoader.Instance.gameTargetData[i];
			if (item.amount <= 0)
			{
				// An active Image child marks an item as already complete, so the completion
				// animation plays only once.
				if (!targetItems[i].transform.Find("Image").gameObject.activeSelf)
				{
					Animator anim = targetItems[i].GetComponent<Animator>();
					anim.SetBool("OnComplete", true);
					targetItems[i].transform.Find("Image").gameObject.SetActive(true);
					targetItems[i].GetComponentInChildren<Text>().enabled = false;
				}
			}
			else
			{
				// The previous amount is read back from the label text, so the collect animation
				// fires only when the count went down.
				int oldAmount = int.Parse(targetItems[i].GetComponentInChildren<Text>().text);
				if (oldAmount > item.amount)
				{
					Animator anim = targetItems[i].GetComponent<Animator>();
					anim.SetTrigger("OnCollect");
				}
				targetItems[i].GetComponentInChildren<Text>().text = item.amount.ToString();
			}
		}
	}

	/// <summary>
	/// Works from the local count for one goal; a goal that Init never added has no label entry and
	/// is ignored.
	/// </summary>
	public void UpdateTargetAmount(GameTarget target)
	{
		Text text = null;
		dictTargetText.TryGetValue(target, out text);
		if (text != null)
		{
			lock (dictTargetCount)
			{
				dictTargetCount[target]--;
				int newAmout = dictTargetCount[target];
				text.text = newAmout.ToString();
				try
				{
					Animator anim = text.transform.parent.GetComponent<Animator>();
					anim.SetTrigger("OnCollect");
				}
				catch (System.Exception)
				{
					throw;
				}
				// At zero or below, the check image replaces the number and the complete flag is
				// set on the item's animator.
				if (newAmout <= 0)
				{
					text.transform.parent.transform.Find("Image").gameObject.SetActive(true);
					text.GetComponentInChildren<Text>().enabled = false;
					Animator anim = text.transform.parent.GetComponent<Animator>();
					anim.SetBool("OnComplete", true);
				}
			}
		}
	}

	private void OnDestroy()
	{
		foreach (var item in targetItems)
		{
			Destroy(item.gameObject);
		}
	}

	/// <summary>
	/// Returns a point on the container's x axis for the first goal of the given type. With two
	/// goals the slots sit half a spacing to either side (index 1 gives +0.9); with three, the ends
	/// are one spacing away and the middle stays centred; other counts except four return the
	/// container position. If no goal matches, Find gives null and the index is -1, which still
	/// goes into the offset arithmetic.
	/// </summary>
	public Vector3 GetTargetPosition(TargetType wantTarget)
	{
		Vector3 target = targetContainer.transform.position;
		List<GameTarget> datas = LevelLoader.Instance.gameTargetData;
		int len = datas.Count;
		int index = datas.IndexOf(datas.Find(a => a.type == wantTarget));
		if (len == 2)
		{
			target.x += index % 2 == 0 ? -spacing / 2 : spacing / 2;
		}
		else if (len == 3)
		{
			if (index == 0)
			{
				target.x += -spacing;
			}
			else if (index == 2)
			{
				target.x += spacing;
			}
		}
		else if (len == 4)
		{
			if (index < 2)
			{
				// For four goals each step is targetItemSize plus spacing, 21.8 with the defaults:
				// index 0 gives x - 43.6, index 1 gives x - 21.8, index 2 gives x + 21.8 and index
				// 3 gives x + 43.6.
				target.x -= (targetItemSize + spacing) * (2 - index);
			}
			else
			{
				target.x += (targetItemSize + spacing) * (index - 1);
			}
		}
		return target;
	}

	public Vector3 GetTargetItemPosition(GameTarget wantTarget)
	{
		// Uses the centre of the item's rectangle in world space; the indexer throws if Init never
		// added this goal.
		GameObject goItem = typeGoDict[wantTarget];
		Vector3[] corns = new Vector3[4];
		goItem.GetComponent<RectTransform>().GetWorldCorners(corns);
		return Util.GetCenterByWorldCorners(corns);
	}

	/// <summary>
	/// Uses the same layout rules as the type-only overload, but the goal must also match the given
	/// color.
	/// </summary>
	public Vector3 GetTargetPosition(TargetType wantTarget, int color)
	{
		Vector3 target = targetContainer.transform.position;
		List<GameTarget> datas = LevelLoader.Instance.gameTargetData;
		int len = datas.Count;
		int index = datas.IndexOf(datas.Find(a => a.type == wantTarget && a.color == color));
		if (len == 2)
		{
			target.x += index % 2 == 0 ? -spacing / 2 : spacing / 2;
		}
		else if (len == 3)
		{
			if (index == 0)
			{
				target.x += -spacing;
			}
			else if (index == 2)
			{
				target.x += spacing;
			}
		}
		else if (len == 4)
		{
			if (index < 2)
			{
				target.x -= (targetItemSize + spacing) * (2 - index);
			}
			else
			{
				target.x += (targetItemSize + spacing) * (index - 1);
			}
		}
		return target;
	}

	public void Hide()
	{
		hide = true;
	}
}   // UITarget
