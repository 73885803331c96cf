/*
 * Moves things across the screen for the board and applies several board-wide rules. Collected
 * items and coins fly to their UI counters, a charged magic tool turns a cookie into a rainbow
 * cookie, factories recolour or spawn cookies, chocolate spreads, and a cake clears the board.
 * Items are also reassigned downward under gravity. A flight runs either as a coroutine that moves
 * the object frame by frame, following an eased line plus a mid-flight bulge, or as a DOTween path
 * whose completion callback updates the targets. FlyingItem counts flights and the cake sequence
 * that are in progress. Helpers that fill reusable field lists hand back that shared storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using Spine;
using Spine.Unity;
using TileTypes;

public partial class Board : MonoBehaviour
{
	/// <summary>
	/// Flies a copy of a collected board item to its target icon frame by frame. While it flies,
	/// the copy is listed in listFlyingCollectableItem. On arrival it updates that target, plays
	/// the sound and destroys the copy.
	/// </summary>
	private IEnumerator CollectItemCoroutine(GameObject collectingItem, Item item, TargetType targetType, bool decrease, GameTarget wantedTarget)
    {
		listFlyingCollectableItem.Add(collectingItem);
		// Firefly boxes and factories keep their scale. Any other source item is hidden by scaling
		// it to zero while its copy flies.
		if(item.IsFireflyBox() || item.IsFactory())
        { }
        else
		    item.transform.localScale = Vector3.zero;

		bool decreased = false;
		collectingItem.GetComponent<SpriteRenderer>().sortingOrder = 11;
		collectingItem.layer = LayerMask.NameToLayer("UI");
		Vector3 startPos = item.transform.position;
		// Start and target both use z = -19, so the 3D distance used for the bend equals the flat
		// XY distance.
		startPos.z = -19;
		collectingItem.transform.position = startPos;
		var targetPos = targetUI.GetTargetItemPosition(wantedTarget);
		targetPos.z = -19;

		bool isLeft = targetPos.x < startPos.x;
		Vector3 posCenter = startPos + (isLeft ? new Vector3(1.3f, -1.7f, 0) : new Vector3(-1.3f, -1.7f, 0));
		Vector3 posCenter2 = startPos + (isLeft ? new Vector3(3, 0, 0) : new Vector3(-3, 0, 0));
		Vector3[] path = new Vector3[]
		{
			startPos,
			posCenter,
			posCenter2,
			targetPos,
		};
		var time = UnityEngine.Random.Range(0.7f, 0.9f);
		float speed = 15;
		// The duration comes from the flat distance at 15 units per second and replaces the random
		// value. For example, a target 6 units away gives 0.4 s.
		time = Vector3.Distance(new Vector3(startPos.x, startPos.y, 0), new Vector3(targetPos.x, targetPos.y, 0)) / speed;
		Vector3 startScale = collectingItem.transform.localScale;
		Vector3 endScale = 0.9f * Vector3.one;
		float startTime = Time.time;

        float timer = 0;
		float bendingFactor = 3f;
		float bendingDist = 5;
		// The bulge grows with distance at 3 per 5 units, so a 10-unit flight gives bendingFactor
		// 6.
		bendingFactor = (Vector3.Distance(startPos, targetPos) / bendingDist) * bendingFactor;

        while (timer <= time)
		{
			timer += Time.deltaTime;

			// easeTime is 1 - cos(t·π/2) with t = timer/time. It is 0 at the start, about 0.29 at
			// half time and 1 at the end, so the item accelerates into the target. Vector3.Lerp
			// clamps the slight overshoot on the last frame.
			float easeTime = Mathf.Sin(timer / time * (Mathf.PI / 2) + (3 * Mathf.PI / 2)) + 1;
			collectingItem.transform.position = Vector3.Lerp(startPos, targetPos, easeTime);

			// The factor cos(e·π/2) - 1 + e is 0 at e = 0 and at e = 1, and about 0.21 at e = 0.5.
			// The bulge therefore vanishes at both ends, so the item lands exactly on the target.
			// With bendingFactor 6 the midpoint sits about 1.24 units off on each axis.
			float x = Mathf.Sin(easeTime * (Mathf.PI / 2) + (1 * Mathf.PI / 2)) - (-easeTime + 1);
			float y = Mathf.Sin(easeTime * (Mathf.PI / 2) + (1 * Mathf.PI / 2)) - (-easeTime + 1);
			float z = Mathf.Sin(easeTime * (Mathf.PI / 2) + (1 * Mathf.PI / 2)) - (-easeTime + 1);
			// The same factor is added to x and y, so the arc always bows toward positive x and y,
			// whichever side the target is on.
			collectingItem.transform.position += new Vector3(bendingFactor * x, bendingFactor * y, 0);

			// Within 1.75 units of the target, the copy shrinks by 4.5 scale units per second
			// until its x scale is 0.01 or less.
			if (Vector3.Distance(collectingItem.transform.position, targetPos) < 1.75f)
            {
				if (collectingItem.transform.localScale.x > 0.01f)
				{
					collectingItem.transform.localScale -= Vector3.one * Time.deltaTime * 4.5f;
				}
			}
			yield return null;
        }
		// The target count is updated only after the flight ends, so the UI changes when the item
		// visibly arrives.
		targetUI.UpdateTargetAmount(wantedTarget);
		decreased = true;
		AudioManager.Instance.PlaySoundCollect();
		// The copy is removed from the list before being destroyed, so listFlyingCollectableItem
		// keeps only live flights.
		if (listFlyingCollectableItem.Contains(collectingItem))
		{
			listFlyingCollectableItem.Remove(collectingItem);
		}
		Destroy(collectingItem.gameObject);
		// When this arrival completes the level, it waits 0.52 s, resets matchCount and polls
		// FindMatches every 0.5 s. InvokeRepeating calls the method by its name string, so
		// renaming FindMatches silently stops the polling.
		if (IsLevelComplete())
		{
			yield return Yielders.GetWaitForSeconds(0.52f);
			matchCount = 0;
			InvokeRepeating("FindMatches", 0f, 0.5f);
		}
		// checkMissionResultTimer is reset after every arrival, whether or not the level is
		// complete.
		checkMissionResultTimer = 0;
	}

	/// <summary>
	/// Flies a coin effect from a board position to the coin counter at the top, using the same
	/// eased, bulging motion at 9 units per second. For example, 9 units takes 1 s. There is no
	/// shrink near the end. On arrival it calls topUI.CollectCoin and plays the collect sound.
	/// </summary>
	private IEnumerator CollectCoinCoroutine(Vector3 startPosition)
	{
		GameObject collectingItem = Instantiate((GameObject)ResMgr.GetInstance().LoadAssetSync("Prefabs/Anim/effect_coin_6"));
		bool decreased = false;
		// The sorting layer and order put the coin above the board sprites.
		collectingItem.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
		collectingItem.GetComponent<SpriteRenderer>().sortingOrder = 11;

		collectingItem.layer = LayerMask.NameToLayer("UI");
		Vector3 startPos = startPosition;
		startPos.z = -19;
		collectingItem.transform.position = startPos;
		var targetPos = topUI.GetCoinUIPosition();
		targetPos.z = -19;

		bool isLeft = targetPos.x < startPos.x;
		Vector3 posCenter = startPos + (isLeft ? new Vector3(1.3f, -1.7f, 0) : new Vector3(-1.3f, -1.7f, 0));
		Vector3 posCenter2 = startPos + (isLeft ? new Vector3(3, 0, 0) : new Vector3(-3, 0, 0));
		Vector3[] path = new Vector3[]
		{
			startPos,
			posCenter,
			posCenter2,
			targetPos,
		};

		var time = UnityEngine.Random.Range(0.7f, 0.9f);
		float speed = 9;

		time = Vector3.Distance(new Vector3(startPos.x, startPos.y, 0), new Vector3(targetPos.x, targetPos.y, 0)) / speed;
		Vector3 startScale = collectingItem.transform.localScale;
		Vector3 endScale = 0.9f * Vector3.one;
		float startTime = Time.time;

		float timer = 0;
		float bendingFactor = 3f;
		float bendingDist = 5;
		bendingFactor = (Vector3.Distance(startPos, targetPos) / bendingDist) * bendingFactor;
		while (timer <= time)
		{
			timer += Time.deltaTime;

			float easeTime = Mathf.Sin(timer / time * (Mathf.PI / 2) + (3 * Mathf.PI / 2)) + 1;
			collectingItem.transform.position = Vector3.Lerp(startPos, targetPos, easeTime);

			float x = Mathf.Sin(easeTime * (Mathf.PI / 2) + (1 * Mathf.PI / 2)) - (-easeTime + 1);
			float y = Mathf.Sin(easeTime * (Mathf.PI / 2) + (1 * Mathf.PI / 2)) - (-easeTime + 1);
			float z = Mathf.Sin(easeTime * (Mathf.PI / 2) + (1 * Mathf.PI / 2)) - (-easeTime + 1);
			collectingItem.transform.position += new Vector3(bendingFactor * x, bendingFactor * y, 0);

			yield return null;
		}
		topUI.CollectCoin();
		AudioManager.Instance.PlaySoundCollect();
		Destroy(collectingItem.gameObject);
	}

	/// <summary>
	/// DOTween version of the collect flight. The copy follows a Catmull-Rom path whose middle
	/// points lie beside the start on the side away from the target. When the target is to the
	/// left, the points are start+(1.3,-1.7) and start+(3,0), so the copy first swings right and
	/// down, then curves back left.
	/// </summary>
	private void CollectItemAnimation(GameObject collectingItem, Item item, TargetType targetType, bool decrease, GameTarget wantedTarget)
	{
		collectingItem.layer = LayerMask.NameToLayer("UI");
		Vector3 startPos = item.transform.position;
		startPos.z = -19;
		collectingItem.transform.position = startPos;
		var targetPos = targetUI.GetTargetItemPosition(wantedTarget);
		targetPos.z = -19;

		bool isLeft = targetPos.x < startPos.x;
		Vector3 posCenter = startPos + (isLeft ? new Vector3(1.3f, -1.7f, 0) : new Vector3(-1.3f, -1.7f, 0));
		Vector3 posCenter2 = startPos + (isLeft ? new Vector3(3, 0, 0) : new Vector3(-3, 0, 0));
		Vector3[] path = new Vector3[]
		{
			startPos,
			posCenter,
			posCenter2,
			targetPos
		};

		var time = UnityEngine.Random.Range(0.7f, 0.9f);
		float speed = 9;
		// The duration is the flat distance at 9 units per second, so 4.5 units gives 0.5 s.
		time = Vector3.Distance(new Vector3(startPos.x, startPos.y, 0), new Vector3(targetPos.x, targetPos.y, 0)) / speed;
		Vector3 startScale = collectingItem.transform.localScale;
		Vector3 endScale = 0.9f * Vector3.one;
		float startTime = Time.time;

		// The scale and rotation tweens run alongside the path. With time = 1 s, the copy grows to
		// 1.35 over 0–0.25 s and tilts 15 degrees (-15 when the target is left) over 0–0.5 s. From
		// 0.9 s it shrinks to 0.8 and straightens over 0.25 s.
		collectingItem.transform
			.DOScale(1.35f * Vector3.one, time / 4)
			.SetEase(Ease.InSine);

		collectingItem.transform
			.DORotate(new Vector3(0, 0, isLeft ? -15 : 15), time / 2, RotateMode.Fast)
			.SetEase(Ease.InSine);

		collectingItem.transform
			.DOScale(0.8f * Vector3.one, time / 4)
			.SetDelay(time - time / 10);

		collectingItem.transform
			.DORotate(new Vector3(0, 0, 0), time / 4, RotateMode.Fast)
			.SetDelay(time - time / 10);

		collectingItem.transform
			.DOPath(path, time, PathType.CatmullRom, PathMode.Full3D, 10)
			.OnUpdate(delegate ()
		{
		})
			.SetEase(Ease.InSine)
			.onComplete += delegate
			{
				// The amount is clamped at zero, so extra arrivals never drive a target negative.
				// Unlike the coroutine, a completed level starts FindMatches immediately, with no
				// 0.52 s wait.
				if (wantedTarget.amount > 0)
				{
					wantedTarget.amount--;
				}
				targetUI.UpdateTargetAmount();
				if (IsLevelComplete())
				{
					matchCount = 0;
					InvokeRepeating("FindMatches", 0f, 0.5f);
				}
				Destroy(collectingItem.gameObject);
			};
	}

	/// <summary>
	/// Variant with explicit positions. The three-point path passes a random point 3–5 units below
	/// the target, so the item rises into it from underneath. It uses a random 0.7–0.9 s and linear
	/// easing.
	/// </summary>
	private void CollectItemAnimation(GameObject collectingItem, Vector3 startPos, Vector3 targetPos, bool decrease, GameTarget wantedTarget)
	{
		collectingItem.layer = LayerMask.NameToLayer("UI");
		startPos.z = -19;
		collectingItem.transform.position = startPos;
		targetPos.z = -19;

		var path = new Vector3[] { startPos, targetPos + new Vector3(0, -UnityEngine.Random.Range(3f, 5f), 0), targetPos };
		var time = UnityEngine.Random.Range(0.7f, 0.9f);
		Vector3 startScale = collectingItem.transform.localScale;
		Vector3 endScale = 0.9f * Vector3.one;
		float startTime = Time.time;

		collectingItem.transform.DOPath(path, time, PathType.CatmullRom, PathMode.Full3D, 10).OnUpdate(delegate ()
		{
			// The scale lerps toward 0.9 by real time elapsed since the start. Lerp clamps at 1
			// once the duration has passed.
			collectingItem.transform.localScale = Vector3.Lerp(startScale, endScale, (Time.time - startTime) / time);
		}).SetEase(Ease.Linear)
		.onComplete += delegate
		{
			if (wantedTarget.amount > 0)
			{
				wantedTarget.amount--;
			}
			targetUI.UpdateTargetAmount();
			if (IsLevelComplete())
			{
				matchCount = 0;
				InvokeRepeating("FindMatches", 0f, 0.5f);
			}
			Destroy(collectingItem.gameObject);
		};
	}

	/// <summary>
	/// 检测是否产生额外奖励
	/// </summary>
	/// <returns></returns>
	private List<ItemType> CheckGenerateCollectable()
	{
		// Returns the item types of collectable targets that are still owed (amount > 0) and have
		// no item on the board. It returns null when there are no collectable targets or every
		// owed type is already present. For example, a target of 2 keys with no key on the board
		// yields [key].
		if (collectableTargets == null || collectableTargets.Count <= 0)
		{
			return null;
		}
		int catCountInBoard = GetItemCountInBoard(catTypes);
		int allCount = 0;
		if (collectableGenerateTypes != null)
		{
			// The field list is cleared and returned itself, not copied, so a caller must use the
			// result before the next call overwrites it.
			collectableGenerateTypes.Clear();
		}

		for (int i = 0; i < collectableTargets.Count; i++)
		{
			GameTarget target = collectableTargets[i];
			allCount += target.amount;
			// The Contains check adds a type once, even when several targets share it.
			if (!collectableGenerateTypes.Contains(target.itemType))
			{
				if (target.amount > 0)
				{
					if (GetItemCountInBoard(target.itemType) == 0)
					{
						collectableGenerateTypes.Add(target.itemType);
					}
				}
			}
		}

		if (collectableGenerateTypes != null && collectableGenerateTypes.Count > 0)
		{
			return collectableGenerateTypes;
		}
		return null;
	}

	/// <summary>
	/// Counts the nodes whose item type is in the list. Empty slots and empty nodes are skipped.
	/// </summary>
	private int GetItemCountInBoard(List<ItemType> types)
	{
		int itemCount = 0;
		Node node = null;
		for (int i = 0; i < nodes.Count; i++)
		{
			node = nodes[i];
			if (node != null && node.item != null)
			{
				if (types.Contains(node.item.type))
				{
					itemCount++;
				}
			}

		}
		return itemCount;
	}

	/// <summary>
	/// Same count for a single type. It returns 0 when that type is absent from the board.
	/// </summary>
	private int GetItemCountInBoard(ItemType type)
	{
		int itemCount = 0;
		foreach (Node n in nodes)
		{
			if (n != null && n.item != null)
			{
				if (n.item.type == type)
				{
					itemCount++;
				}
			}

		}
		return itemCount;
	}

	#region 处理重力相关
	private void SetDropTargets()
	{
		int row = LevelLoader.Instance.row;
		int width = LevelLoader.Instance.column;
		for (var c = 0; c < width; c++)
		{
			// Larger r is lower on the board, because the downward scan runs from r+2 toward row.
			// Walking upward from the bottom row lets lower items settle first, so cells they
			// vacate are free for items above them in the same pass.
			for (var r = row - 1; r >= 0; r--)
			{
				Node node = GetNode(r, c);
				if (node == null)
				{
					continue;
				}
				Item it = node.item;
				if (it == null)
				{
					continue;
				}
				if (it.Movable())
				{
					Node currentNode = node;
					Node theBottomNeighbor = node.BottomNeighbor();
					if (theBottomNeighbor != null)
					{
						if (theBottomNeighbor.CanGoThrough())
						{
							if (theBottomNeighbor.item == null)
							{
								// The scan below an empty neighbour keeps the lowest empty
								// storable cell. It stops at a cell that cannot be passed or one
								// holding an immovable item. Example with row 6: an item at r=2,
								// empty cells at 3 and 4, and an immovable item at 5 ends up at
								// r=4.
								for (var targetR = r + 2; targetR < row; targetR++)
								{
									if (GetNode(targetR, c).item == null && GetNode(targetR, c).CanStoreItem())
									{
										theBottomNeighbor = GetNode(targetR, c);
									}
									if (!GetNode(targetR, c).CanGoThrough())
									{
										break;
									}
									if (GetNode(targetR, c).item != null)
									{
										if (!GetNode(targetR, c).item.Movable()) break;
									}
								}
							}

							// A move is only a reassignment of ownership between nodes. The bottom
							// neighbour must be empty and able to store, so a blocked neighbour
							// leaves the item in place.
							if (theBottomNeighbor.item == null && theBottomNeighbor.CanStoreItem())
							{
								theBottomNeighbor.item = it;
								// SetParent keeps the world position, so the item does not move on
								// screen here; only its node owner changes.
								theBottomNeighbor.item.transform.SetParent(theBottomNeighbor.transform);
								theBottomNeighbor.item.node = theBottomNeighbor;
								node.item = null;
							}
						}
					}
				}
			}
		}
	}
	#endregion


	/* matches：多少个元素相连才是个有效的匹配，默认就3个 */
	//查找可以消除的物体
	public List<List<Item>> GetMatches(FindDirection direction = FindDirection.None, int matches = 3)
	{
		List<List<Item>> allMatches = new List<List<Item>>();

		int row = LevelLoader.Instance.row;
		int column = LevelLoader.Instance.column;

		for (int r = 0; r < row; r++)
		{
			for (int c = 0; c < column; c++)
			{
				if (GetNode(r, c) != null)
				{
					// Every node is asked for a match in the given direction. Groups shorter than
					// matches (default 3) are dropped.
					var match = GetNode(r, c).FindMatches(direction, matches);
					if (match != null && match.Count >= matches)
					{
						allMatches.Add(match);
					}
				}
			}
		}
		return allMatches;
	}

    public void OnMagicChargeComplete()
	{
		// Runs the magic-tool flight as a coroutine on this board.
		StartCoroutine(MagicChargeCompleteCoroutine());
	}

	/// <summary>
	/// Flies a rainbow marker from the magic-tool progress bar to a random settled cookie, then
	/// destroys that cookie so it turns into a CookieRainbow. When no cookie qualifies it exits
	/// early, destroying the marker and clearing inMagicCharging.
	/// </summary>
	public IEnumerator MagicChargeCompleteCoroutine()
	{
		// inMagicCharging is set first so it stays true for the whole flight. Both exits clear it.
		inMagicCharging = true;
		GameObject collectingItem = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Target/target_same"));
		collectingItem.GetComponent<SpriteRenderer>().sortingOrder = 111;
		collectingItem.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
		collectingItem.layer = LayerMask.NameToLayer("UI");
		Vector3 startPos = Util.GetUIItemPosition(bottomUI.imageMagicToolProgress.gameObject);
		startPos.z = -19;
		collectingItem.transform.position = startPos;
		Item item = GetCanChangeTypeCookieItem();
		if (item == null)
		{
			Destroy(collectingItem);
			inMagicCharging = false;
			yield break;
		}
		Vector3 targetPos = item.node.transform.position;

		var time = UnityEngine.Random.Range(0.7f, 0.9f);
		float speed = 15;
		// Same distance-based timing at 15 units per second as the item flight.
		time = Vector3.Distance(new Vector3(startPos.x, startPos.y, 0), new Vector3(targetPos.x, targetPos.y, 0)) / speed;
		float timer = 0;
		// 1.5 per 5 units is half the bend of the collect flights, giving a flatter arc toward the
		// cookie.
		float bendingFactor = 1.5f;
		float bendingDist = 5;
		bendingFactor = (Vector3.Distance(startPos, targetPos) / bendingDist) * bendingFactor;

		while (timer <= time)
		{
			timer += Time.deltaTime;

			float easeTime = Mathf.Sin(timer / time * (Mathf.PI / 2) + (3 * Mathf.PI / 2)) + 1;
			collectingItem.transform.position = Vector3.Lerp(startPos, targetPos, easeTime);

			float x = Mathf.Sin(easeTime * (Mathf.PI / 2) + (1 * Mathf.PI / 2)) - (-easeTime + 1);
			float y = Mathf.Sin(easeTime * (Mathf.PI / 2) + (1 * Mathf.PI / 2)) - (-easeTime + 1);
			float z = Mathf.Sin(easeTime * (Mathf.PI / 2) + (1 * Mathf.PI / 2)) - (-easeTime + 1);
			collectingItem.transform.position += new Vector3(bendingFactor * x, bendingFactor * y, 0);
			yield return null;
		}
		Destroy(collectingItem);
		item.Next = ItemType.CookieRainbow;
		item.Destroy(false, true);
		inMagicCharging = false;
	}

	/// <summary>
	/// Picks a random cookie that is settled. Items that are being destroyed, swapped or dropped,
	/// or that already have a pending next type, are excluded. It returns null when none qualify.
	/// </summary>
	private Item GetCanChangeTypeCookieItem()
	{
		if (canChangeTypeCookieItem != null)
		{
			canChangeTypeCookieItem.Clear();
		}

		for (int i = 0; i < nodes.Count; i++)
		{
			try
			{
				if (nodes[i] == null) continue;
				if (nodes[i].item == null) continue;
				if (nodes[i].item.destroying) continue;
				if (nodes[i].item.toBeDestroy) continue;
				if (nodes[i].item.swapping) continue;
				if (nodes[i].item.dropping) continue;
				if (nodes[i].item.next != ItemType.None) continue;
				// !(IsCookie()) == false reduces to IsCookie() being true.
				if (nodes[i] != null && nodes[i].CanStoreItem() && nodes[i].item != null && !(nodes[i].item.IsCookie()) == false)
				{
					canChangeTypeCookieItem.Add(nodes[i].item);
				}
			}
			catch (Exception)
			{

				throw;
			}

		}
		if (canChangeTypeCookieItem.Count == 0)
		{
			return null;
		}
		// The int overload of Random.Range excludes its maximum, so the index falls in 0..Count-1.
		return canChangeTypeCookieItem[UnityEngine.Random.Range(0, canChangeTypeCookieItem.Count)];
	}

	/// <summary>
	/// 巧克力扩散
	/// </summary>
	private void ChocolateSpread()
	{
		List<Item> chocolateItems = GetItems(ItemType.Chocolate);
		List<Node> targetNodes = new List<Node>();//能被巧克力扩散的类型
		// With no chocolate on the board, one piece is reseeded, but only when the level has a
		// Chocolate target. Otherwise nothing happens.
		if (chocolateItems == null || chocolateItems.Count <= 0)
		{
			bool hasChocolateTarget = false;
			foreach (GameTarget target in LevelLoader.gameTargetData)
			{
				if (target.type == TargetType.Chocolate)
				{
					hasChocolateTarget = true;
					break;
				}
			}
			if (hasChocolateTarget)
			{
				List<Item> changeableItems = new List<Item>();
				for (int i = 0; i < nodes.Count; ++i)
				{
					Node n = nodes[i];
					// The reseeded item must be movable and destroyable, and must not be a
					// breaker, butterfly, timebomb or collectable.
					if (n == null || n.item == null || !n.item.Movable() || !n.item.Destroyable() || n.item.IsBombBreaker() || n.item.IsButterfly() || n.item.IsBreaker() || n.item.IsRainbowBreaker())
						continue;
					if (n.item == null) continue;
					if (n.item.IsTimebomb() || n.item.IsCollectable()) continue;
					changeableItems.Add(n.item);
				}
				if (changeableItems != null && changeableItems.Count > 0)
				{
					Item changeToItem = changeableItems[UnityEngine.Random.Range(0, changeableItems.Count)];
					changeToItem.ChangeType(ItemType.Chocolate);
					changeToItem.layerNumber = 1;
				}
			}
			return;
		}

		for (int i = 0; i < chocolateItems.Count; ++i)
		{
			Item chocolateItem = chocolateItems[i];
			Node chocolateNode = chocolateItem.node;
			// All four neighbours of every chocolate are tested. A cell bordering two chocolates
			// is added twice, which doubles its chance of being picked.
			Node n1 = chocolateNode.TopNeighbor(), n2 = chocolateNode.BottomNeighbor(), n3 = chocolateNode.leftNeighbor(), n4 = chocolateNode.RightNeighbor();
			List<Node> neighbors = new List<Node>() { n1, n2, n3, n4 };
			foreach (Node n in neighbors)
			{
				if (ChocolateCanSpreadTo(n)) targetNodes.Add(n);
			}
		}
		if (Util.IsNullOrEmpty(targetNodes)) return;
		// Exactly one cell turns to chocolate per call.
		Node targetNode = targetNodes[UnityEngine.Random.Range(0, targetNodes.Count)];
		// The cell's previous type is stored at its board index before it is overwritten.
		LevelLoader.Instance.hideConfigItemLayerData[targetNode.OrderOnBoard()] = targetNode.item.type;
		targetNode.item.ChangeType(ItemType.Chocolate);
		targetNode.item.layerNumber = 1;
	}

	private bool ChocolateCanSpreadTo(Node n)
	{
		// A cell qualifies only when it holds a movable item that is not a coconut, butterfly,
		// rainbow breaker, timebomb, row or column breaker, or collectable.
		if (n != null && n.item != null && n.item.Movable() && !n.item.IsCoconut() && !n.item.IsButterfly()
		    && !n.item.IsRainbowBreaker() && !n.item.IsTimebomb() && !n.item.IsColOrRowBreaker())
		{
			if (n.item.IsCollectable()) return false;
			return true;
		}
		return false;
	}

	public void FactoryProduce(Item item)
	{
		// Runs synchronously, then lowers FlyingItem once. Each scheduled flight raises FlyingItem
		// itself and lowers it on completion.
		FactoryProduceCoroutine(item);
		FlyingItem--;
	}

	public void FactoryProduceCoroutine(Item item)
	{
		int count = 0;
		int loopCount = 0;
		List<Item> itemTemp = GetListItem();

		factoryNodes.Clear();
		foreach (Node n in nodes)
        {
			// Candidates exclude empty cells, stones, chocolate, coconuts and items already in the
			// factory's colour.
			if (n == null || !n.CanStoreItem() || n.item == null || n.item.IsStone() || n.item.IsChocolate() || n.item.IsCoconut() || n.item.color == item.color)
			{
				continue;
			}
			factoryNodes.Add(n);
		}

		if (factoryNodes != null && factoryNodes.Count > 0)
		{
			// The loop aims for 4 targets but stops after 99 random draws. factoryProduceNodeList
			// stops two flights from aiming at the same node.
			while (count < 4)
			{
				loopCount++;
				if (loopCount > 99)
				{
					break;
				}
				Node n = factoryNodes[UnityEngine.Random.Range(0, factoryNodes.Count)];
				if (n != null && n.CanStoreItem() && !factoryProduceNodeList.Contains(n))
				{
					// The target must be an unoiled, unlocked cookie of another colour, and the
					// factory itself must carry no movable oil.
					if (n.item != null && !n.item.IsFactory() && n.item.IsCookie() && n.oil == null && n.lockScript == null && item.movableOil == null && n.item.color != item.color)
					{
						count++;
						factoryProduceNodeList.Add(n);

						Vector3 startPos = item.transform.position;
						Vector3 endPos = n.item.transform.position;
						startPos.z = -19f;
						endPos.z = -19f;

						// The flying sprite is picked by colour minus one, so colour 3 loads
						// symbol f2.
						var flyingItem = ResourceManager.CreateSprite("Textures/symbol/f" + (item.color - 1));
						flyingItem.transform.position = startPos;
						flyingItem.GetComponent<SpriteRenderer>().sortingOrder = 99;
						FlyingItem++;
						flyingItem.transform.DOMove(endPos, 0.9f).SetEase(Ease.InSine).OnStart(delegate
						{
						}).onComplete += delegate
						{
							item.inProducing = false;
							FlyingItem--;
							Destroy(flyingItem);
							// Completion re-checks the node. If the cookie is gone, it generates a
							// new one named "Cookie" plus the colour (colour 2 gives Cookie2).
							// Otherwise it recolours the existing one.
							if (n.item == null)
							{
								n.GenerateItem((ItemType)Enum.Parse(typeof(ItemType), "Cookie" + item.color));
							}
							else
							{
								n.item.ChangeColor(item.color);
							}
							factoryProduceNodeList.Remove(n);
						};
					}
					else if (n.item == null)
					{
						count++;
						factoryProduceNodeList.Add(n);

						Vector3 startPos = item.transform.position;
						Vector3 endPos = n.WorldPosition();
						startPos.z = -19f;
						endPos.z = -19f;

						var flyingItem = ResourceManager.CreateSprite("Textures/symbol/f" + (item.color - 1));
						flyingItem.transform.position = startPos;
						flyingItem.GetComponent<SpriteRenderer>().sortingOrder = 99;
						FlyingItem++;
						flyingItem.transform.DOMove(endPos, 0.9f).SetEase(Ease.InSine).OnStart(delegate
						{
						}).onComplete += delegate
						{
							item.inProducing = false;
							FlyingItem--;
							Destroy(flyingItem);
							if (n.item == null)
							{
								n.GenerateItem((ItemType)Enum.Parse(typeof(ItemType), "Cookie" + item.color));
							}
							else
							{
								n.item.ChangeColor(item.color);
							}
							factoryProduceNodeList.Remove(n);
						};
					}
				}
			}
		}

		// inProducing is cleared at once when the draws ran out or no candidate existed. Otherwise
		// the flight completions clear it.
		if (loopCount > 99 || factoryNodes == null || factoryNodes.Count <= 0)
		{
			item.inProducing = false;
		}
	}
	public IEnumerator CakeExplosion()
	{
		Debug.Log("CakeExplosion");
		// FlyingItem stays raised for the full sequence, including the one-second lead-in.
		FlyingItem++;
		yield return Yielders.GetWaitForSeconds(1f);
		List<Item> items = GetListItem();
		List<Node> nodes = GetNodes();
		foreach (Node n in nodes)
        {
			if (n == null)
			{
				continue;
			}
			Item item = n.item;
			// Every non-cake item is destroyed. Cake cells and empty cells get JellyExplode
			// instead.
			if (item != null && !item.IsCake())
            {
				item.Destroy(false, true);
			}
            else
            {
				n.JellyExplode();
            }
		}

		// Destroys every part of the cake stored under cakeWaitForDestroyIndex. This is the one
		// call in this sequence that passes true as the first argument.
		for (int i = 0; i < cakeIndexDict[cakeWaitForDestroyIndex].cakeParts.Count; i++)
		{
			cakeIndexDict[cakeWaitForDestroyIndex].cakeParts[i].item.Destroy(true, true);
		}
		yield return Yielders.GetWaitForSeconds(0.1f);

		// -1 marks that no cake is waiting to be destroyed.
		cakeWaitForDestroyIndex = -1;
		FlyingItem--;
	}

	private void DestroyAllItem()
	{
		// Destroys every non-null item on the board, passing the same arguments as the other
		// removals.
		List<Item> items = GetListItem();
		foreach (Item item in items)
		{
			if (item != null)
			{
				item.Destroy(false, true);
			}
		}
	}

	public void DestroyAllItems(Item item)
	{
		// Hands the given item to DestroyALlItemsCoroutine and runs it on this board.
		StartCoroutine(DestroyALlItemsCoroutine(item));
	}
}
