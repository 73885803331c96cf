/*
 * Builds the playfield from LevelLoader data and runs the board's booster and timer actions.
 * GenerateBoard creates one Node per cell, row-major, into nodes, then calls the layer generators
 * in a fixed order, so later layers can read what earlier ones set: roads remove jelly, bears test
 * jelly and storable cells, and oil tests the item each node holds. StartGameCoroutine turns
 * random fruits into pre-game breakers before the first match search. The OnMagic coroutines cover
 * the board with a raycast mask, play an effect, apply the booster to a node's item and decrement
 * its stored count. TimeModeTimer counts TimeLeft down and fails the game at zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public partial class Board : MonoBehaviour
{
	/// <summary>
	/// Excludes breakers and cells named by the help point list or the help magic point from the
	/// candidates, so tutorial cells keep their items. For each entry in magicSelectList, it picks
	/// a random candidate and sets its Next type: 0 gives a row or column breaker, 1 a bomb breaker
	/// and 2 a rainbow. It then decrements the matching stored count and destroys the item. If
	/// candidates run out, the remaining selections are skipped and their counts are not
	/// decremented. FindMatches runs in every case.
	/// </summary>
	public IEnumerator StartGameCoroutine()
	{
		List<Item> itemCanChange = new List<Item>();
		foreach (Item item in GetListItem())
		{
			if (item != null && item.node != null && item.IsFruit())
			{
				if (item.IsBreaker())
				{
					continue;
				}
				if (LevelLoader.Instance.helpPointsList != null && LevelLoader.Instance.helpPointsList.Count > 0 && LevelLoader.Instance.helpPointsList.Contains(new Vector2(item.node.i, item.node.j)))
				{
					continue;
				}
				if (!string.IsNullOrEmpty(LevelLoader.Instance.helpMagic) && LevelLoader.Instance.helpMagicPoint == new Vector2(item.node.i, item.node.j))
				{
					continue;
				}
				itemCanChange.Add(item);
			}
		}
		List<int> magicSelectList = GameDataManager.Instance.tempData.magicSelectList;
		if (magicSelectList.Count > 0)
		{
			for (int i = 0; i < GameDataManager.Instance.tempData.magicSelectList.Count; i++)
			{
				if (itemCanChange.Count <= 0)
				{
					break;
				}
				// Random.Range with int arguments excludes the upper bound, so the index is always
				// valid while the list is non-empty.
				Item item = itemCanChange[UnityEngine.Random.Range(0, itemCanChange.Count)];
				int rowOrColumn = UnityEngine.Random.Range(0, 2);
				if (magicSelectList[i] == 0)
				{
					AndroidSDKManager.Instance.Use("prop_pre_colrow");
					AudioManager.Instance.PlaySoundCreate();
					item.Next = ((rowOrColumn != 0) ? item.GetRowBreaker(item.type) : item.GetColumnBreaker(item.type));
					GameDataManager.Instance.GameBeforeItemColRowBreaker--;
				}
				else if (1 == magicSelectList[i])
				{
					AndroidSDKManager.Instance.Use("prop_pre_bomb");
					item.Next = ItemType.Cookie1BombBreaker;
					GameDataManager.Instance.GameBeforeItemBombBreaker--;
				}
				else if (2 == magicSelectList[i])
				{
					AndroidSDKManager.Instance.Use("prop_pre_same");
					item.Next = ItemType.CookieRainbow;
					GameDataManager.Instance.GameBeforeItemRainbow--;
				}
				// Removing the item from the candidates stops a later selection from picking the
				// same item twice.
				item.Destroy(false, true);
				itemCanChange.Remove(item);
			}
			// The short pause runs only when selections exist, giving the converted items time
			// before matches are searched.
			yield return Yielders.GetWaitForSeconds(0.2f);
		}
		FindMatches();
	}

	public void StartNewbieHelp()
	{
		inNewbieHelp = true;
		newbieHelpUI.Show();
	}

	/// <summary>
	/// Each call takes one unit off TimeLeft while the timer runs and never pushes it below zero.
	/// On reaching zero it sets stopTimer, so later calls do nothing. For example, with TimeLeft at
	/// 1 a call drops it to 0, marks the game failed, shows the out-of-time UI and still pushes 0
	/// to the top bar.
	/// </summary>
	public void TimeModeTimer()
	{
		if (!stopTimer)
		{
			if (TimeLeft > 0)
			{
				TimeLeft--;
			}
			if (TimeLeft <= 0)
			{
				stopTimer = true;
				state = GameState.GameFailed;
				outofmoveUI.ShowNoMoreTime();
			}
			topUI.UpdateTime(TimeLeft);
		}
	}

	/// <summary>
	/// The raycast mask blocks input from the start until 0.5 s after the hammer lands, so the
	/// player can't act mid-animation. The node is cached before the 0.65 s wait, and the branch
	/// then acts on whatever item sits there after the wait. Monsters are destroyed with the first
	/// flag true, factories and firefly boxes take a hit, and a rainbow breaker with no upper layer
	/// triggers RainbowWithNothing. Anything else is destroyed normally. FindMatches is scheduled
	/// 0.03 s later through Invoke.
	/// </summary>
	public IEnumerator OnMagicHammer(Item item)
	{
		AndroidSDKManager.Instance.Use("prop_hammer");
		AudioManager.Instance.PlaySound("Sound/sound_magic_hammer");
		UIManager.Instance.ShowPanel(UIType.RaycastMask);
		Node node = item.node;
		GameObject effectHammer = (GameObject)UnityEngine.Object.Instantiate(ResMgr.GetInstance().LoadAssetSync("Prefabs/Anim/hammer"));
		effectHammer.transform.position = item.node.transform.position + fMagicHammerPosOffset;
		yield return Yielders.GetWaitForSeconds(0.65f);
		UnityEngine.Object.Destroy(effectHammer, 1f);
		// Skips the shake when the item already has a running tween, so two tweens don't fight
		// over its scale.
		if (node.item != null && !DOTween.IsTweening(node.item, false))
		{
			node.item.transform.DOShakeScale(0.3f, 1f, 10, 90f, true);
		}
		GameObject effect = (GameObject)UnityEngine.Object.Instantiate(ResMgr.GetInstance().LoadAssetSync("Effects/Common/effect_chuizi_daji"));
		effect.gameObject.SetActive(true);
		effect.transform.position = node.transform.position;
		UnityEngine.Object.Destroy(effect, 5f);
		AudioManager.Instance.PlaySoundSwitch();
		canRoadMove = true;
		if (node.item != null)
		{
			if (node.item.IsMonster())
			{
				node.item.Destroy(true, true);
			}
			else if (node.item.IsFactory() || node.item.IsFireflyBox())
			{
				node.item.OnHit();
			}
			else if (node.item.IsRainbowBreaker() && !node.item.HasUpperLayer())
			{
				RainbowWithNothing(node.item);
			}
			else
			{
				node.item.Destroy(false, true);
			}
		}
		Invoke("FindMatches", 0.03f);
		boosterUI.BoostUsed();
		// The single booster count is decremented once per use, after the effect is applied.
		GameDataManager.Instance.SingleBoosterCount--;
		boosterUI.RefreshView();
		yield return Yielders.GetWaitForSeconds(0.5f);
		UIManager.Instance.HidePanel(UIType.RaycastMask);
	}

	/// <summary>
	/// The fly-in prefab is placed through node.item, so the node must hold an item when the
	/// coroutine starts. After 0.85 s the explosion appears on the item and BombDestory runs. If
	/// the item has gone, the explosion appears at the node's position and nothing is destroyed.
	/// The effect is scheduled for removal after 5 s either way.
	/// </summary>
	public IEnumerator OnMagicBomb(Item item)
	{
		AndroidSDKManager.Instance.Use("prop_bomb");
		AudioManager.Instance.PlaySound("Sound/sound_magic_bomb_fly");
		UIManager.Instance.ShowPanel(UIType.RaycastMask);
		Node node = item.node;
		GameObject bomb = (GameObject)UnityEngine.Object.Instantiate(ResMgr.GetInstance().LoadAssetSync("Prefabs/Anim/bomb"));
		bomb.transform.position = node.item.node.transform.position;
		yield return Yielders.GetWaitForSeconds(0.85f);
		UnityEngine.Object.Destroy(bomb, 1f);
		AudioManager.Instance.PlaySoundSwitch();
		if (node != null)
		{
			GameObject effectBomb = (GameObject)UnityEngine.Object.Instantiate(ResMgr.GetInstance().LoadAssetSync("Effects/Common/effect_bomb_explode"));
			UnityEngine.Object.Destroy(effectBomb, 5f);
			if (node.item != null)
			{
				effectBomb.transform.position = node.item.transform.position;
				AudioManager.Instance.PlaySound("Sound/sound_tool_bomb1");
				node.item.BombDestory();
			}
			else
			{
				effectBomb.transform.position = node.transform.position;
			}
		}
		boosterUI.BoostUsed();
		GameDataManager.Instance.BombBoosterCount--;
		boosterUI.RefreshView();
		yield return Yielders.GetWaitForSeconds(0.5f);
		UIManager.Instance.HidePanel(UIType.RaycastMask);
	}

	/// <summary>
	/// Uses the color of the item passed in, captured before the 0.85 s wait, and calls
	/// DestroyItemSameColor on whatever item the node holds after the wait. The same-color count
	/// then drops by one, and the mask hides 0.5 s later.
	/// </summary>
	public IEnumerator OnMagicSame(Item item)
	{
		AudioManager.Instance.PlaySoundSwitch();
		AudioManager.Instance.PlaySound("Sound/sound_magic_same");
		UIManager.Instance.ShowPanel(UIType.RaycastMask);
		Node node = item.node;
		GameObject bomb = (GameObject)UnityEngine.Object.Instantiate(ResMgr.GetInstance().LoadAssetSync("Prefabs/Anim/magicSame"));
		bomb.transform.position = node.item.node.transform.position;
		yield return Yielders.GetWaitForSeconds(0.85f);
		if (node != null)
		{
			node.item.DestroyItemSameColor(item.color, item);
		}
		boosterUI.BoostUsed();
		GameDataManager.Instance.SameBoosterCount--;
		boosterUI.RefreshView();
		yield return Yielders.GetWaitForSeconds(0.5f);
		UIManager.Instance.HidePanel(UIType.RaycastMask);
	}

	/// <summary>
	/// Pressing Space calls OnMagicChargeComplete directly.
	/// </summary>
	public void FixedUpdate()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			OnMagicChargeComplete();
		}
	}

	/// <summary>
	/// inShakeScale stops a new punch from stacking on one still running. When the punch completes,
	/// the scale is reset to Vector3.one, which assumes that is the item's resting scale. The flag
	/// is shared with ShakeItemPosition, so an item runs at most one of the two shakes at a time.
	/// </summary>
	private void ShakeItemScale(Item item)
	{
		if (!item.inShakeScale)
		{
			item.inShakeScale = true;
			item.transform.DOPunchScale(new Vector3(-0.2f, -0.2f, -0.2f), 0.35f).OnComplete(delegate
			{
				item.transform.localScale = Vector3.one;
				item.inShakeScale = false;
			});
		}
	}

	/// <summary>
	/// The start position is captured and restored on completion, so a randomised shake can't leave
	/// the item offset from its cell.
	/// </summary>
	private void ShakeItemPosition(Item item)
	{
		if (!item.inShakeScale)
		{
			item.inShakeScale = true;
			Vector3 orignPos = item.transform.position;
			item.transform.DOShakePosition(itemShakePosition.duration, itemShakePosition.strength, itemShakePosition.vibrato, itemShakePosition.randomness, itemShakePosition.snapping).OnComplete(delegate
			{
				item.transform.position = orignPos;
				item.inShakeScale = false;
			});
		}
	}

	/// <summary>
	/// Nodes are added row-major, so a cell's place in nodes is i * column + j. For example, in a
	/// 3-column board cell (1, 2) gets index 5 and the name "Node 5". Footcloth and oil generation
	/// index nodes by this same flat order.
	/// </summary>
	private void GenerateBoard()
	{
		int row = LevelLoader.Instance.row;
		int column = LevelLoader.Instance.column;
		for (int i = 0; i < row; i++)
		{
			for (int j = 0; j < column; j++)
			{
				int index = i * column + j;
				GameObject nodeGo = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/PlayScene/Node"), base.transform) as GameObject;
				nodeGo.transform.localPosition = NodeLocalPosition(i, j);
				nodeGo.name = "Node " + index;
				nodeGo.GetComponent<Node>().board = this;
				nodeGo.GetComponent<Node>().i = i;
				nodeGo.GetComponent<Node>().j = j;
				nodes.Add(nodeGo.GetComponent<Node>());
				GameObject blurGo = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/PlayScene/NodeBlurMask"), nodeGo.transform) as GameObject;
				blurGo.transform.localPosition = Vector3.zero;
				blurGo.transform.Find("Sprite").GetComponent<SpriteRenderer>().sortingOrder = 2;
				nodeGo.GetComponent<Node>().goBlur = blurGo;
			}
		}
		// The order matters: CanStoreItem checks in the bar, footcloth and exit layers follow the
		// tile layers, roads remove jelly the bear layer later tests, and oil reads items placed
		// by GenerateItemLayer.
		GenerateTileLayer();
		GenerateTileBoard();
		GenerateBar();
		GenerateJellyLayer();
		GenerateFootclothLayer();
		GenerateRoadLayer();
		GenerateBearLayer();
		GenerateItemLayer();
		GenerateOilLayer();
		GenerateLockLayer();
		GenerateMapExitSprite();
	}

	/// <summary>
	/// Runs only when a Cat target exists. Without exit data it places a symbol under each storable
	/// cell of row index row - 1. With exit data it places one at each listed storable cell. Each
	/// symbol sits 0.7 units below its node, bobs 0.1 up and fades to 0.7 alpha over 0.8 s in
	/// endless yoyo loops. Kept symbols go into map_exit_symbols.
	/// </summary>
	private void GenerateMapExitSprite()
	{
		LevelLoader instance = LevelLoader.Instance;
		if (LevelLoader.Instance.gameTargetData.Find((GameTarget a) => a.type == TargetType.Cat) == null)
		{
			return;
		}
		if (Util.IsNullOrEmpty(instance.mapExitData))
		{
			for (int i = 0; i < instance.column; i++)
			{
				Node node = GetNode(instance.row - 1, i);
				if (!node.CanStoreItem())
				{
					continue;
				}
				GameObject exitSymbol = ResourceManager.CreateSprite("Textures/map/map_exit", node.transform, 5);
				Vector3 offset = -Vector3.up * 0.7f;
				exitSymbol.transform.localPosition = offset;
				exitSymbol.transform.DOLocalMove(offset + Vector3.up * 0.1f, 0.8f).SetEase(Ease.OutSine).SetLoops(-1, LoopType.Yoyo);
				exitSymbol.GetComponent<SpriteRenderer>().DOFade(0.7f, 0.8f).SetLoops(-1, LoopType.Yoyo);
				// A symbol is kept when exit data is empty or lists this cell. Otherwise it is
				// destroyed right away.
				if (instance.mapExitData == null || this.LevelLoader.mapExitData.Count <= 0)
				{
					map_exit_symbols.Add(exitSymbol);
				}
				else if (instance.mapExitData.Contains(new Vector2(node.i, node.j)))
				{
					map_exit_symbols.Add(exitSymbol);
				}
				else
				{
					UnityEngine.Object.Destroy(exitSymbol);
				}
			}
			return;
		}
		for (int j = 0; j < instance.mapExitData.Count; j++)
		{
			Node node = GetNode((int)instance.mapExitData[j].x, (int)instance.mapExitData[j].y);
			if (!node.CanStoreItem())
			{
				continue;
			}
			GameObject exitSymbol = ResourceManager.CreateSprite("Textures/map/map_exit", node.transform, 5);
			Vector3 offset = -Vector3.up * 0.7f;
			exitSymbol.transform.localPosition = offset;
			exitSymbol.transform.DOLocalMove(offset + Vector3.up * 0.1f, 0.8f).SetEase(Ease.OutSine).SetLoops(-1, LoopType.Yoyo);
			exitSymbol.GetComponent<SpriteRenderer>().DOFade(0.7f, 0.8f).SetLoops(-1, LoopType.Yoyo);
			if (instance.mapExitData == null || this.LevelLoader.mapExitData.Count <= 0)
			{
				map_exit_symbols.Add(exitSymbol);
			}
			else if (instance.mapExitData.Contains(new Vector2(node.i, node.j)))
			{
				map_exit_symbols.Add(exitSymbol);
			}
			else
			{
				UnityEngine.Object.Destroy(exitSymbol);
			}
		}
	}

	/// <summary>
	/// Each road is a list of cells treated as a closed loop: the previous cell of the first entry
	/// is the last, and the next cell of the last is the first. A straight bar is used when both
	/// neighbours share the cell's column or row, and a corner when one shares the column and the
	/// other the row. Rotation comes from neighbour direction. For example, in (0,0),(0,1),(0,2),
	/// the middle cell has neighbours in row 0 with next.j 2 &gt; previous.j 0, so its bar turns
	/// 180°.
	/// </summary>
	private void GenerateRoadLayer()
	{
		List<List<Vector2>> roadData = LevelLoader.Instance.roadData;
		if (roadData == null || roadData.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < roadData.Count; i++)
		{
			List<Vector2> road = roadData[i];
			List<Node> roadNodes = new List<Node>();
			try
			{
				for (int j = 0; j < road.Count; j++)
				{
					Node node = GetNode((int)road[j].x, (int)road[j].y);
					roadNodes.Add(node);
					// Road cells never keep jelly. Removing it here also matters for the bear
					// layer, which runs later and looks for jelly.
					if (node.jelly)
					{
						UnityEngine.Object.Destroy(node.jelly.gameObject);
						node.jelly = null;
					}
					// Wrap-around at both ends lets every cell, including the first and last, find
					// two neighbours.
					Node previous = ((j != 0) ? GetNode((int)road[j - 1].x, (int)road[j - 1].y) : GetNode((int)road[road.Count - 1].x, (int)road[road.Count - 1].y));
					Node next = ((j != road.Count - 1) ? GetNode((int)road[j + 1].x, (int)road[j + 1].y) : GetNode((int)road[0].x, (int)road[0].y));
					GameObject roadSprite = null;
					if (node.j == previous.j && node.j == next.j)
					{
						roadSprite = ResourceManager.CreateSprite("Textures/map/map_road_bar", node.transform, 2);
						if (next.i < previous.i)
						{
							roadSprite.transform.Rotate(Vector3.forward, 270f);
						}
						else
						{
							roadSprite.transform.Rotate(Vector3.forward, 90f);
						}
					}
					else if (node.i == previous.i && node.i == next.i)
					{
						roadSprite = ResourceManager.CreateSprite("Textures/map/map_road_bar", node.transform, 2);
						if (next.j > previous.j)
						{
							roadSprite.transform.Rotate(Vector3.forward, 180f);
						}
					}
					else if (node.j == previous.j && node.i == next.i)
					{
						roadSprite = ResourceManager.CreateSprite("Textures/map/map_road_angle", node.transform, 2);
						if (previous.i > node.i)
						{
							if (node.j < next.j)
							{
								roadSprite.transform.Rotate(Vector3.forward, 180f);
							}
							else
							{
								roadSprite.transform.Rotate(Vector3.forward, 90f);
							}
						}
						else if (node.j < next.j)
						{
							roadSprite.transform.Rotate(Vector3.forward, 270f);
						}
					}
					else if (node.i == previous.i && node.j == next.j)
					{
						roadSprite = ResourceManager.CreateSprite("Textures/map/map_road_angle", node.transform, 2);
						if (next.i > node.i)
						{
							if (previous.j > node.j)
							{
								roadSprite.transform.Rotate(Vector3.forward, 180f);
							}
							else
							{
								roadSprite.transform.Rotate(Vector3.forward, 90f);
							}
						}
						else if (next.i < node.i && previous.j > node.j)
						{
							roadSprite.transform.Rotate(Vector3.forward, 270f);
						}
					}
					else if (j == 0)
					{
						roadSprite = ResourceManager.CreateSprite("Textures/map/map_road_bar", node.transform, 2);
						if (next.j == node.j)
						{
							roadSprite.transform.Rotate(Vector3.forward, 90f);
						}
						else if (next.j > node.j)
						{
							roadSprite.transform.Rotate(Vector3.forward, 180f);
						}
					}
					else if (j == road.Count - 1)
					{
						roadSprite = ResourceManager.CreateSprite("Textures/map/map_road_bar", node.transform, 2);
						if (next.j == node.j)
						{
							roadSprite.transform.Rotate(Vector3.forward, 90f);
						}
						else if (previous.j < node.j)
						{
							roadSprite.transform.Rotate(Vector3.forward, 180f);
						}
					}
					if (roadSprite != null)
					{
						// CreateSprite parents the sprite under the node, and zeroing its local
						// position centres it on the cell.
						roadSprite.transform.localPosition = Vector3.zero;
					}
				}
				roads.Add(roadNodes);
			}
			catch (Exception)
			{
				// Logs an error and rethrows, so a road built from bad data still fails loudly,
				// and that road is never added to roads.
				Debug.LogError("生成道路错误！");
				throw;
			}
		}
	}

	/// <summary>
	/// Runs only when a Footcloth target exists. footclothValue is indexed in the same row-major
	/// order as nodes, zero entries mean no footcloth, and cells that can't store an item are
	/// skipped.
	/// </summary>
	private void GenerateFootclothLayer()
	{
		List<int> footclothValue = LevelLoader.Instance.footclothValue;
		List<GameTarget> gameTargetData = LevelLoader.Instance.gameTargetData;
		if (gameTargetData.Find((GameTarget a) => a.type == TargetType.Footcloth) == null)
		{
			return;
		}
		for (int i = 0; i < footclothValue.Count; i++)
		{
			if (footclothValue[i] == 0)
			{
				continue;
			}
			Node node = nodes[i];
			if (!node.CanStoreItem())
			{
				continue;
			}
			GameObject footclothGo = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Items/footcloth"), node.transform) as GameObject;
			footclothGo.transform.localPosition = Vector3.zero;
			footclothGo.GetComponent<SpriteRenderer>().sortingOrder = SortingOrders.S_Footcloth;
			node.footcloth = footclothGo.AddComponent<Footcloth>();
		}
	}

	/// <summary>
	/// Each entry pairs two cells, and only its first two points are read. The bar is placed at
	/// their midpoint with z set to 0. Cells in the same row get a left-right bar, with the
	/// smaller-column cell marked rightBar and the other leftBar. Otherwise the smaller-row cell
	/// gets bottomBar and the other topBar, so a larger row index lies below. Pairs with a cell
	/// that can't store an item are skipped.
	/// </summary>
	private void GenerateBar()
	{
		List<List<Vector2>> barData = LevelLoader.Instance.barData;
		if (barData == null || barData.Count == 0)
		{
			return;
		}
		GameObject leftRightBarPrefab = Resources.Load("Prefabs/PlayScene/map_bar_d0") as GameObject;
		GameObject topBottomBarPrefab = Resources.Load("Prefabs/PlayScene/map_bar_d1") as GameObject;
		for (int i = 0; i < barData.Count; i++)
		{
			Vector2 first = barData[i][0];
			Vector2 second = barData[i][1];
			Node firstNode = GetNode((int)first.x, (int)first.y);
			Node secondNode = GetNode((int)second.x, (int)second.y);
			Vector3 position = firstNode.cacheTransform.position + (secondNode.cacheTransform.position - firstNode.cacheTransform.position) / 2f;
			position.z = 0f;
			GameObject bar = null;
			if (!firstNode.CanStoreItem() || !secondNode.CanStoreItem())
			{
				continue;
			}
			if (first.x == second.x)
			{
				bar = UnityEngine.Object.Instantiate(leftRightBarPrefab, position, Quaternion.identity, base.transform);
				if (first.y < second.y)
				{
					firstNode.rightBar = true;
					secondNode.leftBar = true;
				}
				else
				{
					firstNode.leftBar = true;
					secondNode.rightBar = true;
				}
			}
			else
			{
				bar = UnityEngine.Object.Instantiate(topBottomBarPrefab, position, Quaternion.identity, base.transform);
				if (first.x < second.x)
				{
					firstNode.bottomBar = true;
					secondNode.topBar = true;
				}
				else
				{
					firstNode.topBar = true;
					secondNode.bottomBar = true;
				}
			}
			if (bar != null)
			{
				bar.GetComponent<SpriteRenderer>().sortingOrder = 3;
				Vector3 localPosition = bar.transform.localPosition;
				localPosition.z = 0f;
				bar.transform.localPosition = localPosition;
			}
		}
	}

	/// <summary>
	/// Scans cells row-major and stops as soon as the flat index passes the end of bearLayerData. A
	/// letter type sets the footprint as rows by columns: a to d are 1×2 up to 4×8, and h to k are
	/// 2×1 up to 8×4. "0", "1", "2" and unknown types produce no bear. The footprint extends upward
	/// from row i and rightward from column j.
	/// </summary>
	private void GenerateBearLayer()
	{
		List<TargetBearData> bears = LevelLoader.Instance.bearLayerData;
		if (bears == null || bears.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < Row; i++)
		{
			for (int j = 0; j < Column; j++)
			{
				int order = NodeOrder(i, j);
				if (order >= bears.Count)
				{
					return;
				}
				Vector2 size = Vector2.zero;
				GameObject bear = null;
				try
				{
					switch (bears[order].type.ToLower())
					{
					default:
						continue;
					case "0":
					case "1":
					case "2":
						break;
					case "a":
						size = new Vector2(1f, 2f);
						break;
					case "b":
						size = new Vector2(2f, 4f);
						break;
					case "c":
						size = new Vector2(3f, 6f);
						break;
					case "d":
						size = new Vector2(4f, 8f);
						break;
					case "h":
						size = new Vector2(2f, 1f);
						break;
					case "i":
						size = new Vector2(4f, 2f);
						break;
					case "j":
						size = new Vector2(6f, 3f);
						break;
					case "k":
						size = new Vector2(8f, 4f);
						break;
					}
				}
				catch (Exception)
				{
					throw;
				}
				if (size == Vector2.zero)
				{
					continue;
				}
				bears[order].nodes = new List<Node>();
				bool offBoard = false;
				for (int k = 0; k < size.x; k++)
				{
					if (offBoard)
					{
						break;
					}
					for (int l = 0; l < size.y; l++)
					{
						// A cell joins the footprint only when it holds jelly or can't store an
						// item. Plain storable cells are left out, and a cell off the board
						// empties the footprint and ends the scan.
						Node node = GetNode(i - k, j + l);
						if (node != null && (node.jelly != null || !node.CanStoreItem()))
						{
							bears[order].nodes.Add(GetNode(i - k, j + l));
							continue;
						}
						if (node == null)
						{
							bears[order].nodes.Clear();
							offBoard = true;
							break;
						}
					}
				}
				System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[A-Za-z]$");
				// When a single-letter bear has an empty footprint or any footprint cell that
				// can't store an item, its type becomes "0" and the Bear target amount drops by
				// one, so the goal never counts a bear that was not placed.
				if ((Util.IsNullOrEmpty(bears[order].nodes) || bears[order].nodes.Find((Node a) => !a.CanStoreItem()) != null) && regex.IsMatch(bears[order].type))
				{
					bears[order].type = "0";
					GameTarget gameTarget = LevelLoader.Instance.gameTargetData.Find((GameTarget a) => a.type == TargetType.Bear);
					gameTarget.amount--;
				}
				else
				{
					bear = UnityEngine.Object.Instantiate(
						(GameObject)ResMgr.GetInstance().LoadAssetSync(
							"Prefabs/JellyBear/jellybear"), 
						base.transform);

					// Rotates by 90° when the footprint is wider than tall and scales both axes by
					// footprint size. A 1×2 bear therefore gets scale (bearScale.x, 2·bearScale.y)
					// before the rotation.
					if (size.x < size.y)
					{
						bear.transform.localScale = new Vector3(bearScale.x * size.x, bearScale.y * size.y, 1f);
						bear.transform.Rotate(Vector3.forward, 90f);
					}
					else
					{
						bear.transform.localScale = new Vector3(bearScale.x * size.y, bearScale.y * size.x, 1f);
					}
					// Centres the bear on its footprint: for size (1, 2) the offset is
					// 0.5·nodeSize to the right and 0 upward. The 9 units along forward place it
					// behind the board in z.
					bear.transform.position = Vector3.forward * 9f + GetNode(i, j).transform.position + new Vector3(size.y / 2f * nodeSize - 0.5f * nodeSize, size.x / 2f * nodeSize - 0.5f * nodeSize, 0f);
					if (bear != null && bear.GetComponent<SpriteRenderer>())
					{
						SpriteRenderer sr = bear.GetComponent<SpriteRenderer>();
						sr.sortingLayerName = "Default";
						sr.sortingOrder = 1;
					}
					bears[order].bearGameObject = bear;
				}
			}
		}
	}

	/// <summary>
	/// Oil goes only on cells whose tile is not None or PassThrough and whose item is a timebomb,
	/// cookie, bomb breaker, row or column breaker, butterfly or rainbow breaker. Types other than
	/// Oil1 and Oil2 add nothing. The oil is parented to nodes[order] but stored on GetNode(i, j),
	/// so both lookups must name the same cell.
	/// </summary>
	private void GenerateOilLayer()
	{
		if (LevelLoader.Instance.oilLayerData == null || LevelLoader.Instance.oilLayerData.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < Row; i++)
		{
			for (int j = 0; j < Column; j++)
			{
				int order = NodeOrder(i, j);
				TileType tileType = LevelLoader.Instance.tileLayerData[order];
				if (LevelLoader.Instance.tileLayerData[order] == TileType.None || tileType == TileType.PassThrough)
				{
					continue;
				}
				Node node = GetNode(i, j);
				if (node.item == null || (!node.item.IsTimebomb() && !node.item.IsCookie() && !node.item.IsBombBreaker() && !node.item.IsColOrRowBreaker() && !node.item.IsButterfly() && !node.item.IsRainbowBreaker()))
				{
					continue;
				}
				GameObject oilGo = null;
				switch (LevelLoader.Instance.oilLayerData[order])
				{
				case OilType.Oil1:
					oilGo = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Items/Oil1")) as GameObject;
					break;
				case OilType.Oil2:
					oilGo = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Items/Oil2")) as GameObject;
					break;
				}
				if (oilGo != null)
				{
					oilGo.transform.SetParent(nodes[order].transform);
					oilGo.name = "Oil";
					oilGo.transform.localPosition = Vector3.zero;
					node.oil = oilGo.GetComponent<Oil>();
					oilGo.GetComponent<Oil>().type = LevelLoader.Instance.oilLayerData[order];
					if (oilGo != null && oilGo.GetComponent<SpriteRenderer>())
					{
						SpriteRenderer sr = oilGo.GetComponent<SpriteRenderer>();
						sr.sortingLayerName = "Default";
						sr.sortingOrder = SortingOrders.S_Oil;
					}
				}
			}
		}
		// With AutoOilTarget set, any existing Oil target is replaced by one whose amount is the
		// count of nodes given oil above. For example, 7 oiled cells give an amount of 7. If no
		// cell got oil, the Oil target is removed and not re-added.
		if (!LevelLoader.Instance.AutoOilTarget)
		{
			return;
		}
		GameTarget oilTarget = LevelLoader.Instance.gameTargetData.Find((GameTarget a) => a.type == TargetType.Oil);
		LevelLoader.Instance.gameTargetData.Remove(oilTarget);
		List<Node> oilNodes = nodes.FindAll((Node a) => a.oil != null);
		if (!Util.IsNullOrEmpty(oilNodes))
		{
			LevelLoader.Instance.gameTargetData.Add(new GameTarget(TargetType.Oil, -1, oilNodes.Count, "Prefabs/Items/Oil1"));
		}
	}
}
