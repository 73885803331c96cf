/*
 * Scans the board for matched groups, either right after a swap or after a delay once items
 * settle. It turns each group into a special item or plain destruction, and it decides when a
 * level is won or lost. Both scan coroutines make four passes over nodes in a fixed order:
 * rainbow, bomb, row-or-column, then plain groups of three or more. Each pass stores copies of its
 * groups, and destruction starts only after all four passes. So the later passes see the board
 * unchanged, apart from what SetItemsToBeCombine and toBeDestroy set on items. Each destroy step
 * spreads footcloth across any group that touches it and counts every new footcloth against the
 * Footcloth target. MissionResultCheck reads the shared counters and lists of moving items and
 * holds back the result while any of them is busy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class Board : MonoBehaviour
{
    /// <summary>
    /// Does all its work in the frame it is started, then ends after a single one-frame yield.
    /// Unlike the drop version it has no start delay, no age filter on rainbow groups, no charge
    /// points and no FindMatches call at the end.
    /// </summary>
    IEnumerator DestroyMatchesAfterSwitch()
    {
        int combo = 0;
        bool isCombineDestroy = false;
        // Groups are collected in these four lists first. They are destroyed only after all four
        // scans have run, kind by kind, in the same order as the scans.
        List<List<Item>> listlistMatchedRainbow = new List<List<Item>>();
        List<List<Item>> listlistMatchedBomb = new List<List<Item>>();
        List<List<Item>> listlistMatchedColRow = new List<List<Item>>();
        List<List<Item>> listlistMatchedNormal = new List<List<Item>>();
        int whileTime = 0;
        // whileTime starts at 0 and the loop exits once it reaches 1, so the body runs exactly
        // once per call.
        while (whileTime < 1)
        {
            whileTime++;

            listlistMatchedRainbow.Clear();
            listlistMatchedBomb.Clear();
            listlistMatchedColRow.Clear();
            listlistMatchedNormal.Clear();

            // RAINBOW BREAKER
            // RAINBOW BREAKER
            // RAINBOW BREAKER
            #region rainbow breaker
            {
                List<Item> matchedItems = new List<Item>();
                foreach (Node node in nodes)
                {
                    // In all four scans, a node rejected by CanGoToMatching is skipped before any
                    // GetMatches method is called on it.
                    if (node.CanGoToMatching() == false)
                    {
                        continue;
                    }

                    if (matchedItems != null)
                    {
                        matchedItems.Clear();
                    }
                    // The returned list replaces matchedItems, so the Clear above empties the list
                    // from the previous node, not this one.
                    matchedItems = node.GetMatchesSame();
                    // Any non-empty group counts in this scan; only the plain scan further down
                    // needs three or more items.
                    if (matchedItems != null && matchedItems.Count > 0)
                    {
                        // The group is copied before SetItemsToBeCombine, so the stored list keeps
                        // its members whatever that call or later passes do to matchedItems.
                        List<Item> listItemMatched = new List<Item>(matchedItems);
                        listlistMatchedRainbow.Add(listItemMatched);
                        // This call runs during the scan, before the bomb, row-column and plain
                        // scans. Whatever it changes on these items is therefore already in place
                        // when those later scans call their own GetMatches methods.
                        SetItemsToBeCombine(matchedItems);
                        isCombineDestroy = true;
                    }
                }
            }
            #endregion
            // -RAINBOW BREAKER
            // -RAINBOW BREAKER
            // -RAINBOW BREAKER

            // BOMB BREAKER
            // BOMB BREAKER
            // BOMB BREAKER
            #region bomb breaker
            {
                Node centerMatchBombBreaker = null;
                List<Item> matchedItems = new List<Item>();
                foreach (Node node in nodes)
                {
                    if (node.CanGoToMatching() == false)
                    {
                        continue;
                    }

                    if (matchedItems != null)
                    {
                        matchedItems.Clear();
                    }
                    // Same scan shape as the rainbow pass, with groups taken from GetMatchesBomb
                    // and stored in listlistMatchedBomb.
                    matchedItems = node.GetMatchesBomb();
                    if (matchedItems != null && matchedItems.Count > 0)
                    {
                        List<Item> listItemMatched = new List<Item>(matchedItems);
                        listlistMatchedBomb.Add(listItemMatched);
                        SetItemsToBeCombine(matchedItems);
                        isCombineDestroy = true;
                    }
                }
            }
            #endregion
            // -BOMB BREAKER
            // -BOMB BREAKER
            // -BOMB BREAKER

            // ROW COL BREAKER
            // ROW COL BREAKER
            // ROW COL BREAKER
            #region row col breaker
            {
                Item centerRowColBreakerItem = null;
                List<Item> matchedItems = new List<Item>();
                foreach (Node node in nodes)
                {
                    if (node.CanGoToMatching() == false)
                    {
                        continue;
                    }

                    if (matchedItems != null)
                    {
                        matchedItems.Clear();
                    }
                    // The destroy step later reads listItem[1] of each group stored here to get a
                    // direction, so these groups need at least two items.
                    matchedItems = node.GetMatchesColRow();
                    if (matchedItems != null && matchedItems.Count > 0)
                    {
                        List<Item> listItemMatched = new List<Item>(matchedItems);
                        listlistMatchedColRow.Add(listItemMatched);
                        SetItemsToBeCombine(matchedItems);
                        isCombineDestroy = true;
                    }
                }
            }
            #endregion
            // -ROW COL BREAKER
            // -ROW COL BREAKER
            // -ROW COL BREAKER

            // NORMAL
            // NORMAL
            // NORMAL
            #region normal
            {
                List<Item> matchedItems = new List<Item>();
                foreach (Node node in nodes)
                {
                    if (node.CanGoToMatching() == false)
                    {
                        continue;
                    }

                    if (matchedItems != null)
                    {
                        matchedItems.Clear();
                    }
                    matchedItems = node.GetMatchesNormal();
                    // Count > 2 means three or more: a group of two is ignored, a group of three
                    // is kept.
                    if (matchedItems != null && matchedItems.Count > 2)
                    {
                        List<Item> listItemMatched = new List<Item>(matchedItems);
                        listlistMatchedNormal.Add(listItemMatched);
                        for (int i = 0; i < matchedItems.Count; i++)
                        {
                            // Plain groups are only flagged with toBeDestroy, not passed to
                            // SetItemsToBeCombine. They never become a special item in the destroy
                            // step below.
                            matchedItems[i].toBeDestroy = true;
                        }
                    }
                }
            }
            #endregion
            // -NORMAL
            // -NORMAL
            // -NORMAL

            // DESTROY RAINBOW
            bool haveFootcloth = false;
            // Rainbow groups are destroyed first, in the order they were found; bomb, row-column
            // and plain groups follow in the same frame.
            foreach (List<Item> listItem in listlistMatchedRainbow)
            {
                // The flag is reset for each group, so footcloth spreads only within a group that
                // itself touches a footcloth node.
                haveFootcloth = false;
                foreach (Item item in listItem)
                {
                    // Every item in a stored group is expected to have a node. One footcloth node
                    // is enough, so the loop breaks at the first one found.
                    if (item.node.footcloth != null)
                    {
                        haveFootcloth = true;
                        break;
                    }
                }

                if (haveFootcloth)
                {
                    foreach (Item item in listItem)
                    {
                        // Nodes that already carry a footcloth are left alone and do not count
                        // against the target.
                        if (item.node.footcloth == null)
                        {
                            Node node = item.node;
                            // The new footcloth is loaded by path from Resources and parented to
                            // the node. It is then centred, drawn at the footcloth sorting order
                            // and given a Footcloth component, which the node keeps.
                            GameObject footclothGO = Instantiate(Resources.Load("Prefabs/Items/footcloth"), node.transform) as GameObject;
                            footclothGO.transform.localPosition = Vector3.zero;
                            footclothGO.GetComponent<SpriteRenderer>().sortingOrder = SortingOrders.S_Footcloth;
                            node.footcloth = footclothGO.AddComponent<Footcloth>();
                            // Each newly covered node lowers the Footcloth target by one, held at
                            // zero. A five-item group touching one footcloth node covers four new
                            // nodes: an amount of 10 becomes 6, an amount of 2 becomes 0.
                            GameTarget targetData = LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Footcloth);
                            if (targetData.amount > 0)
                                targetData.amount--;
                            // The target panel is refreshed after every single decrement, not once
                            // per group.
                            targetUI.UpdateTargetAmount();

                        }
                    }
                }

                // The if works on the Item that Find returns, which converts to true when one was
                // found. This branch runs when some item in the group already has a next type, and
                // that item's position becomes the point the whole group gathers at.
                if (listItem.Find(a => a.next != ItemType.None))
                {
                    Vector3 breakerPosition = listItem.Find(a => a.next != ItemType.None).transform.position;
                    foreach (Item item in listItem)
                    {
                        // Every item, including the one holding the next type, gets
                        // DestroyByCombine toward the same position and then SetToSecondBomb.
                        item.DestroyByCombine(breakerPosition);
                        item.SetToSecondBomb();
                    }
                }
                else if (listItem != null && listItem.Count > 0)
                {
                    // With no next type set yet, the middle item by list order gets CookieRainbow.
                    // Integer division rounds down, so (Count - 1) / 2 is 2 for five items and 1
                    // for four.
                    listItem[(listItem.Count - 1) / 2].Next = ItemType.CookieRainbow;
                    // Find returns the first item whose next is set, and that item gives the
                    // gathering point for the group.
                    Vector3 breakerPosition = listItem.Find(a => a.next != ItemType.None).transform.position;
                    foreach (Item item in listItem)
                    {
                        item.DestroyByCombine(breakerPosition);
                        item.SetToSecondBomb();
                    }
                }
                else
                {
                    foreach (Item item in listItem)
                    {
                        item.Destroy(false, true);
                        item.SetToSecondBomb();
                    }
                }
            }

            // DESTROY BOMBBREAK
            haveFootcloth = false;
            // Bomb groups follow the same footcloth rules as rainbow groups above.
            foreach (List<Item> listItem in listlistMatchedBomb)
            {
                haveFootcloth = false;
                foreach (Item item in listItem)
                {
                    if (item.node.footcloth != null)
                    {
                        haveFootcloth = true;
                        break;
                    }
                }

                if (haveFootcloth)
                {
                    foreach (Item item in listItem)
                    {
                        if (item.node.footcloth == null)
                        {
                            Node node = item.node;
                            GameObject footclothGO = Instantiate(Resources.Load("Prefabs/Items/footcloth"), node.transform) as GameObject;
                            footclothGO.transform.localPosition = Vector3.zero;
                            footclothGO.GetComponent<SpriteRenderer>().sortingOrder = SortingOrders.S_Footcloth;
                            node.footcloth = footclothGO.AddComponent<Footcloth>();
                            GameTarget targetData = LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Footcloth);
                            if (targetData.amount > 0)
                                targetData.amount--;
                            targetUI.UpdateTargetAmount();

                        }
                    }
                }

                if (listItem.Find(a => a.next != ItemType.None))
                {
                    Vector3 breakerPosition = listItem.Find(a => a.next != ItemType.None).transform.position;
                    foreach (Item item in listItem)
                    {
                        item.DestroyByCombine(breakerPosition);
                        item.SetToSecondBomb();
                    }
                }
                else if (listItem != null && listItem.Count > 0)
                {
                    // The bomb breaker goes to the node where the group's first repeated row
                    // crosses its first repeated column. It is chosen by the item type already on
                    // that node.
                    Node center = GetBombCombineCenter(listItem);
                    center.item.Next = center.item.GetBombBreaker(center.item.type);
                    Vector3 breakerPosition = listItem.Find(a => a.next != ItemType.None).transform.position;
                    foreach (Item item in listItem)
                    {
                        item.DestroyByCombine(breakerPosition);
                        item.SetToSecondBomb();
                    }
                }
                else
                {
                    foreach (Item item in listItem)
                    {
                        item.Destroy(false, true);
                        item.SetToSecondBomb();
                    }
                }
            }

            // DESTROY COLROW
            haveFootcloth = false;
            // Row-column groups follow the same footcloth rules; only the choice of breaker and
            // its direction differ.
            foreach (List<Item> listItem in listlistMatchedColRow)
            {
                haveFootcloth = false;
                foreach (Item item in listItem)
                {
                    if (item.node.footcloth != null)
                    {
                        haveFootcloth = true;
                        break;
                    }
                }

                if (haveFootcloth)
                {
                    foreach (Item item in listItem)
                    {
                        if (item.node.footcloth == null)
                        {
                            Node node = item.node;
                            GameObject footclothGO = Instantiate(Resources.Load("Prefabs/Items/footcloth"), node.transform) as GameObject;
                            footclothGO.transform.localPosition = Vector3.zero;
                            footclothGO.GetComponent<SpriteRenderer>().sortingOrder = SortingOrders.S_Footcloth;
                            node.footcloth = footclothGO.AddComponent<Footcloth>();
                            GameTarget targetData = LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Footcloth);
                            if (targetData.amount > 0)
                                targetData.amount--;
                            targetUI.UpdateTargetAmount();

                        }
                    }
                }

                if (listItem.Find(a => a.next != ItemType.None))
                {
                    Vector3 breakerPosition = listItem.Find(a => a.next != ItemType.None).transform.position;
                    foreach (Item item in listItem)
                    {
                        item.DestroyByCombine(breakerPosition);
                        item.SetToSecondBomb();
                    }
                }
                else if (listItem != null && listItem.Count > 0)
                {
                    // The breaker goes to the item that finished dropping last. The loop keeps the
                    // largest lastDropOverTime, and on a tie the earlier item in the list stays
                    // chosen. For times 3.0, 4.5 and 4.5, the second item wins.
                    Item centerr = listItem[0];
                    for (int iii = 0; iii < listItem.Count; iii++)
                    {
                        if (listItem[iii].lastDropOverTime > centerr.lastDropOverTime)
                        {
                            centerr = listItem[iii];
                        }
                    }
                    // The direction comes from the first two items only, and its x and y are
                    // swapped before GetColRowBreaker gets it. Items at x 1 and x 0 on the same y
                    // give (1,0,0), passed as (0,1,0); two items stacked on y give the reverse.
                    Vector3 normal = listItem[0].transform.position - listItem[1].transform.position;
                    centerr.Next = centerr.GetColRowBreaker(centerr.type, new Vector3(normal.y, normal.x, 0));
                    Vector3 breakerPosition = listItem.Find(a => a.next != ItemType.None).transform.position;
                    foreach (Item item in listItem)
                    {
                        item.DestroyByCombine(breakerPosition);
                        item.SetToSecondBomb();
                    }
                }
                else
                {
                    foreach (Item item in listItem)
                    {
                        item.Destroy(false, true);
                        item.SetToSecondBomb();
                    }
                }
            }

            // DESTROY NORMAL
            haveFootcloth = false;
            // Plain groups are destroyed in place with Destroy(false, true), with no gathering
            // point and no new special item.
            foreach (List<Item> listItem in listlistMatchedNormal)
            {
                haveFootcloth = false;
                foreach (Item item in listItem)
                {
                    if (item.node.footcloth != null)
                    {
                        haveFootcloth = true;
                        break;
                    }
                }
                if (haveFootcloth)
                {
                    foreach (Item item in listItem)
                    {
                        if (item.node.footcloth == null)
                        {
                            Node node = item.node;
                            GameObject footclothGO = Instantiate(Resources.Load("Prefabs/Items/footcloth"), node.transform) as GameObject;
                            footclothGO.transform.localPosition = Vector3.zero;
                            footclothGO.GetComponent<SpriteRenderer>().sortingOrder = SortingOrders.S_Footcloth;
                            node.footcloth = footclothGO.AddComponent<Footcloth>();
                            GameTarget targetData = LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Footcloth);
                            if (targetData.amount > 0)
                                targetData.amount--;
                            targetUI.UpdateTargetAmount();

                        }
                    }
                }

                foreach (Item item in listItem)
                {
                    // Bomb breakers caught in a plain group get SetToSecondBomb before Destroy;
                    // all other items get only Destroy.
                    if (item.IsBombBreaker())
                    {
                        item.SetToSecondBomb();
                    }
                    item.Destroy(false, true);
                }
            }
        }

        // All destruction has already started above; this single yield only ends the coroutine one
        // frame later.
        yield return null;
    }

    public void FindMatchesAfterDrop()
    {
        // Returns at once. Every call starts its own coroutine, so two calls less than 2.5 seconds
        // apart lead to two separate delayed scans.
        StartCoroutine(DestroyMatchesAfterDrop());
    }

    IEnumerator DestroyMatchesAfterDrop()
    {
        // The wait comes before any scanning. The board is read as it stands 2.5 seconds later,
        // not as it was when FindMatchesAfterDrop was called.
        yield return Yielders.GetWaitForSeconds(2.5f);
        int combo = 0;
        // In seconds; compared with Time.realtimeSinceStartup minus each item's lastDropOverTime
        // in the rainbow scan.
        float detectTimeDelta = 0.1f;
        bool isCombineDestroy = false;
        List<List<Item>> listlistMatchedRainbow = new List<List<Item>>();
        List<List<Item>> listlistMatchedBomb = new List<List<Item>>();
        List<List<Item>> listlistMatchedColRow = new List<List<Item>>();
        List<List<Item>> listlistMatchedNormal = new List<List<Item>>();
        int whileTime = 0;
        bool destroyed = false;
        // As in the swap path, the loop body runs exactly once.
        while (whileTime < 1)
        {
            whileTime++;

            listlistMatchedRainbow.Clear();
            listlistMatchedBomb.Clear();
            listlistMatchedColRow.Clear();
            listlistMatchedNormal.Clear();

            // RAINBOW BREAKER
            // RAINBOW BREAKER
            // RAINBOW BREAKER
            #region rainbow breaker
            {
                List<Item> matchedItems = new List<Item>();
                foreach (Node node in nodes)
                {
                    if (node.CanGoToMatching() == false)
                    {
                        continue;
                    }

                    if (matchedItems != null)
                    {
                        matchedItems.Clear();
                    }
                    matchedItems = node.GetMatchesSame();
                    if (matchedItems != null && matchedItems.Count > 0)
                    {
                        // A rainbow group is taken only if none of its items landed less than 0.1
                        // seconds ago. With realtimeSinceStartup at 12.30, an item with
                        // lastDropOverTime 12.25 gives 0.05, and the whole group is passed over in
                        // this scan.
                        if (matchedItems.Find(a => (Time.realtimeSinceStartup - a.lastDropOverTime) < detectTimeDelta) == null)
                        {
                            List<Item> listItemMatched = new List<Item>(matchedItems);
                            listlistMatchedRainbow.Add(listItemMatched);
                            SetItemsToBeCombine(matchedItems);
                            isCombineDestroy = true;
                        }
                    }
                }
            }
            #endregion
            // -RAINBOW BREAKER
            // -RAINBOW BREAKER
            // -RAINBOW BREAKER

            // BOMB BREAKER
            // BOMB BREAKER
            // BOMB BREAKER
            #region bomb breaker
            {
                Node centerMatchBombBreaker = null;
                List<Item> matchedItems = new List<Item>();
                foreach (Node node in nodes)
                {
                    if (node.CanGoToMatching() == false)
                    {
                        continue;
                    }

                    if (matchedItems != null)
                    {
                        matchedItems.Clear();
                    }
                    // No age filter here, unlike the rainbow scan above; any non-empty bomb group
                    // is taken.
                    matchedItems = node.GetMatchesBomb();
                    if (matchedItems != null && matchedItems.Count > 0)
                    {
                        {
                            List<Item> listItemMatched = new List<Item>(matchedItems);
                            listlistMatchedBomb.Add(listItemMatched);
                            SetItemsToBeCombine(matchedItems);
                            isCombineDestroy = true;
                        }
                    }
                }
            }
            #endregion
            // -BOMB BREAKER
            // -BOMB BREAKER
            // -BOMB BREAKER

            // ROW COL BREAKER
            // ROW COL BREAKER
            // ROW COL BREAKER
            #region row col breaker
            {
                Item centerRowColBreakerItem = null;
                List<Item> matchedItems = new List<Item>();
                foreach (Node node in nodes)
                {
                    if (node.CanGoToMatching() == false)
                    {
                        continue;
                    }

                    if (matchedItems != null)
                    {
                        matchedItems.Clear();
                    }
                    // Row-column groups are also taken without an age check.
                    matchedItems = node.GetMatchesColRow();
                    if (matchedItems != null && matchedItems.Count > 0)
                    {
                        {
                            List<Item> listItemMatched = new List<Item>(matchedItems);
                            listlistMatchedColRow.Add(listItemMatched);
                            SetItemsToBeCombine(matchedItems);
                            isCombineDestroy = true;
                        }
                    }
                }
            }
            #endregion
            // -ROW COL BREAKER
            // -ROW COL BREAKER
            // -ROW COL BREAKER

            // NORMAL
            // NORMAL
            // NORMAL
            #region normal
            {
                List<Item> matchedItems = new List<Item>();
                foreach (Node node in nodes)
                {
                    if (node.CanGoToMatching() == false)
                    {
                        continue;
                    }

                    if (matchedItems != null)
                    {
                        matchedItems.Clear();
                    }
                    // Plain groups again need three or more items.
                    matchedItems = node.GetMatchesNormal();
                    if (matchedItems != null && matchedItems.Count > 2)
                    {
                        List<Item> listItemMatched = new List<Item>(matchedItems);
                        listlistMatchedNormal.Add(listItemMatched);
                        for (int i = 0; i < matchedItems.Count; i++)
                        {
                            matchedItems[i].toBeDestroy = true;
                        }
                        // Unlike the swap path, plain groups here also set isCombineDestroy, so a
                        // match of any kind leads to the FindMatches call at the end.
                        isCombineDestroy = true;
                    }
                }
            }
            #endregion
            // -NORMAL
            // -NORMAL
            // -NORMAL
            
            // DESTROY RAINBOW
            bool haveFootcloth = false;
            // Same destroy rules as the swap path, plus a charge award for each group.
            foreach (List<Item> listItem in listlistMatchedRainbow)
            {
                haveFootcloth = false;
                // matchPos stays at the world origin unless one of the two combine branches sets
                // it to the breaker position.
                Vector3 matchPos = Vector3.zero;
                foreach (Item item in listItem)
                {
                    if (item.node.footcloth != null)
                    {
                        haveFootcloth = true;
                        break;
                    }
                }

                if (haveFootcloth)
                {
                    foreach (Item item in listItem)
                    {
                        if (item.node.footcloth == null)
                        {
                            Node node = item.node;
                            GameObject footclothGO = Instantiate(Resources.Load("Prefabs/Items/footcloth"), node.transform) as GameObject;
                            footclothGO.transform.localPosition = Vector3.zero;
                            footclothGO.GetComponent<SpriteRenderer>().sortingOrder = SortingOrders.S_Footcloth;
                            node.footcloth = footclothGO.AddComponent<Footcloth>();
                            GameTarget targetData = LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Footcloth);
                            if (targetData.amount > 0)
                                targetData.amount--;
                            targetUI.UpdateTargetAmount();

                        }
                    }
                }

                if (listItem.Find(a => a.next != ItemType.None))
                {
                    Vector3 breakerPosition = listItem.Find(a => a.next != ItemType.None).transform.position;                  
                    matchPos = breakerPosition;
                    foreach (Item item in listItem)
                    {
                        item.DestroyByCombine(breakerPosition);
                        item.SetToSecondBomb();
                    }
                }
                else if (listItem != null && listItem.Count > 0)
                {
                    listItem[(listItem.Count - 1) / 2].Next = ItemType.CookieRainbow;
                    Vector3 breakerPosition = listItem.Find(a => a.next != ItemType.None).transform.position;
                    matchPos = breakerPosition;
                    foreach (Item item in listItem)
                    {
                        item.DestroyByCombine(breakerPosition);
                        item.SetToSecondBomb();
                    }
                }
                else
                {
                    foreach (Item item in listItem)
                    {
                        item.Destroy(false, true);
                        item.SetToSecondBomb();
                    }
                }

                // Charge grows with the square of the group size: 3 items give 9 points, 5 give
                // 25. It is awarded for each rainbow, bomb and row-column group; plain groups add
                // none.
                AddChargePoint(listItem.Count * listItem.Count, matchPos);
            }

            // DESTROY BOMBBREAK
            haveFootcloth = false;
            foreach (List<Item> listItem in listlistMatchedBomb)
            {
                haveFootcloth = false;
                Vector3 matchPos = Vector3.zero;
                foreach (Item item in listItem)
                {
                    if (item.node.footcloth != null)
                    {
                        haveFootcloth = true;
                        break;
                    }
                }

                if (haveFootcloth)
                {
                    foreach (Item item in listItem)
                    {
                        if (item.node.footcloth == null)
                        {
                            Node node = item.node;
                            GameObject footclothGO = Instantiate(Resources.Load("Prefabs/Items/footcloth"), node.transform) as GameObject;
                            footclothGO.transform.localPosition = Vector3.zero;
                            footclothGO.GetComponent<SpriteRenderer>().sortingOrder = SortingOrders.S_Footcloth;
                            node.footcloth = footclothGO.AddComponent<Footcloth>();
                            GameTarget targetData = LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Footcloth);
                            if (targetData.amount > 0)
                                targetData.amount--;
                            targetUI.UpdateTargetAmount();

                        }
                    }
                }

                if (listItem.Find(a => a.next != ItemType.None))
                {
                    Vector3 breakerPosition = listItem.Find(a => a.next != ItemType.None).transform.position;
                    matchPos = breakerPosition;
                    foreach (Item item in listItem)
                    {
                        item.DestroyByCombine(breakerPosition);
                        item.SetToSecondBomb();
                    }
                }
                else if (listItem != null && listItem.Count > 0)
                {
                    Node center = GetBombCombineCenter(listItem);
                    center.item.Next = center.item.GetBombBreaker(center.item.type);
                    Vector3 breakerPosition = listItem.Find(a => a.next != ItemType.None).transform.position;
                    matchPos = breakerPosition;
                    foreach (Item item in listItem)
                    {
                        item.DestroyByCombine(breakerPosition);
                        item.SetToSecondBomb();
                    }
                }
                else
                {
                    foreach (Item item in listItem)
                    {
                        item.Destroy(false, true);
                        item.SetToSecondBomb();
                    }
                }

                // Same squared charge as for rainbow groups, given at the bomb's gathering point.
                AddChargePoint(listItem.Count * listItem.Count, matchPos);
            }

            // DESTROY COLROW
            haveFootcloth = false;
            foreach (List<Item> listItem in listlistMatchedColRow)
            {
                haveFootcloth = false;
                Vector3 matchPos = Vector3.zero;
                foreach (Item item in listItem)
                {
                    if (item.node.footcloth != null)
                    {
                        haveFootcloth = true;
                        break;
                    }
                }

                if (haveFootcloth)
                {
                    foreach (Item item in listItem)
                    {
                        if (item.node.footcloth == null)
                        {
                            Node node = item.node;
                            GameObject footclothGO = Instantiate(Resources.Load("Prefabs/Items/footcloth"), node.transform) as GameObject;
                            footclothGO.transform.localPosition = Vector3.zero;
                            footclothGO.GetComponent<SpriteRenderer>().sortingOrder = SortingOrders.S_Footcloth;
                            node.footcloth = footclothGO.AddComponent<Footcloth>();
                            GameTarget targetData = LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Footcloth);
                            if (targetData.amount > 0)
                                targetData.amount--;
                            targetUI.UpdateTargetAmount();

                        }
                    }
                }

                if (listItem.Find(a => a.next != ItemType.None))
                {
                    Vector3 breakerPosition = listItem.Find(a => a.next != ItemType.None).transform.position;
                    matchPos = breakerPosition;
                    foreach (Item item in listItem)
                    {
                        item.DestroyByCombine(breakerPosition);
                        item.SetToSecondBomb();
                    }
                }
                else if (listItem != null && listItem.Count > 0)
                {
                    Item centerr = listItem[0];
                    for (int iii = 0; iii < listItem.Count; iii++)
                    {
                        if (listItem[iii].lastDropOverTime > centerr.lastDropOverTime)
                        {
                            centerr = listItem[iii];
                        }
                    }
                    Vector3 normal = listItem[0].transform.position - listItem[1].transform.position;
                    centerr.Next = centerr.GetColRowBreaker(centerr.type, new Vector3(normal.y, normal.x, 0));
                    Vector3 breakerPosition = listItem.Find(a => a.next != ItemType.None).transform.position;
                    matchPos = breakerPosition;
                    foreach (Item item in listItem)
                    {
                        item.DestroyByCombine(breakerPosition);
                        item.SetToSecondBomb();
                    }
                }
                else
                {
                    foreach (Item item in listItem)
                    {
                        item.Destroy(false, true);
                        item.SetToSecondBomb();
                    }
                }

                // Same squared charge, given at the position of the row-column breaker.
                AddChargePoint(listItem.Count * listItem.Count, matchPos);
            }

            // DESTROY NORMAL
            haveFootcloth = false;
            // As after a swap, plain groups get no gathering point; here they also earn no charge
            // points.
            foreach (List<Item> listItem in listlistMatchedNormal)
            {
                haveFootcloth = false;
                foreach (Item item in listItem)
                {
                    if (item.node.footcloth != null)
                    {
                        haveFootcloth = true;
                        break;
                    }
                }
                if (haveFootcloth)
                {
                    foreach (Item item in listItem)
                    {
                        if (item.node.footcloth == null)
                        {
                            Node node = item.node;
                            GameObject footclothGO = Instantiate(Resources.Load("Prefabs/Items/footcloth"), node.transform) as GameObject;
                            footclothGO.transform.localPosition = Vector3.zero;
                            footclothGO.GetComponent<SpriteRenderer>().sortingOrder = SortingOrders.S_Footcloth;
                            node.footcloth = footclothGO.AddComponent<Footcloth>();
                            GameTarget targetData = LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Footcloth);
                            if (targetData.amount > 0)
                                targetData.amount--;
                            targetUI.UpdateTargetAmount();

                        }
                    }
                }
                
                foreach (Item item in listItem)
                {
                    if (item.IsBombBreaker())
                    {
                        item.SetToSecondBomb();
                    }
                    item.Destroy(false, true);
                }                
            }
        }

        // FindMatches runs only if at least one group was found, after all of this scan's
        // destruction has started. With no match, the coroutine just ends.
        if (isCombineDestroy)
        {
            FindMatches();
        }
        
        yield return null;
    }

    public void MissionResultCheck()
    {
        // In bonus time, or once a win or loss is set, the check returns without changing
        // anything.
        if (state == GameState.BonusTime || state == GameState.GameWin || state == GameState.GameFailed)
        {
            return;
        }

        // While moves remain, only a win can be reached; a loss is decided only once MoveLeft is
        // zero or below.
        if (MoveLeft > 0)
        {
            // Any item still dropping or being destroyed postpones the check. A later call is
            // needed for it to take effect.
            if (droppingItem > 0 || DestroyingItem > 0)
            {
                return;
            }
            if (IsLevelComplete())
            {
                // StartCoroutine runs OnLevelComplete up to its first yield before returning, so
                // missionCompleted is set only after that first part has run.
                StartCoroutine(OnLevelComplete());
                missionCompleted = true;
            }
        }
        else
        {
            // With no moves left, the result waits until every list and counter of flying,
            // dropping or destroying items is empty or zero.
            if (listFlyingCollectableItem.Count > 0
                || DroppingItemList.Count > 0
                || listDestroyingItem.Count > 0
                || droppingItem > 0
                || FlyingItem > 0
                || listDestroyingItem.Count > 0)
            {
                return;
            }

            // Items that can still fall into a node also hold the result back, so the level is not
            // judged while the board can still move.
            if (HasItemCanFill())
            {
                return;
            }

            // The result is also held back while inRainbowDestroy is set.
            if (inRainbowDestroy)
            {
                return;
            }

            // Only once everything is idle is the outcome chosen: a completed level is a win, and
            // any other state is a loss.
            if (IsLevelComplete())
            {
                StartCoroutine(OnLevelComplete());
                missionCompleted = true;
            }
            else
            {
                StartCoroutine(OnLevelFailed());
                missionCompleted = true;
            }
        }
    }

    /// <summary>
    /// Returns true at the first movable item whose GetNextNodeContainer gives a node that can
    /// store an item. Null nodes, empty nodes and items that are not Movable are skipped, and an
    /// empty node list gives false.
    /// </summary>
    private bool HasItemCanFill()
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            if (nodes[i] == null || nodes[i].item == null)
            {
                continue;
            }

            if (!nodes[i].item.Movable())
            {
                continue;
            }

            Node nodeCanFill = nodes[i].item.GetNextNodeContainer();
            if (nodeCanFill != null && nodeCanFill.CanStoreItem())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts items per row (node.i) and per column (node.j). It then takes the first row and the
    /// first column holding two or more, in each dictionary's enumeration order, and returns the
    /// node where they cross. For items at (2,3), (2,4), (2,5), (3,3) and (4,3), the rows give 2→3,
    /// 3→1, 4→1 and the columns give 3→3, 4→1, 5→1, so the result is node (2,3), the corner.
    /// </summary>
    public Node GetBombCombineCenter(List<Item> listItem)
    {
        // If no row, or no column, holds two items, i or j stays -1 and is passed to GetNode as it
        // is.
        int i = -1;
        int j = -1;
        Dictionary<int, int> rowCounts = new Dictionary<int, int>();
        for (int x = 0; x < listItem.Count; x++)
        {
            if (rowCounts.ContainsKey(listItem[x].node.i))
            {
                rowCounts[listItem[x].node.i] += 1;
            }
            else
            {
                rowCounts[listItem[x].node.i] = 1;
            }
        }

        Dictionary<int, int> columnCounts = new Dictionary<int, int>();
        for (int x = 0; x < listItem.Count; x++)
        {
            if (columnCounts.ContainsKey(listItem[x].node.j))
            {
                columnCounts[listItem[x].node.j] += 1;
            }
            else
            {
                columnCounts[listItem[x].node.j] = 1;
            }
        }

        foreach (var rowCount in rowCounts)
        {
            if (rowCount.Value > 1)
            {
                i = rowCount.Key;
                break;
            }
        }

        foreach (var columnCount in columnCounts)
        {
            if (columnCount.Value > 1)
            {
                j = columnCount.Key;
                break;
            }
        }

        return GetNode(i, j);
    }

    #region cookie
    /// <summary>
    /// Checks only the first node found holding a monster. It is true when that monster sits on the
    /// first row of its column that can store an item, and false when there is no monster.
    /// </summary>
    private bool MonsterArriveTop()
    {
        Node monsterNode = nodes.Find(a => a != null && a.item != null && a.item.IsMonster());
        if (monsterNode == null)
        {
            return false;
        }
        Item monster = monsterNode.item;
        if (monster == null)
        {
            return false;
        }

        int col = monster.node.j;
        int rowMin = GetTopRowNum(col);
        if (monster.node.i == rowMin)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Applies the same test as MonsterArriveTop to every monster on the board and collects those
    /// that pass. The list is empty when none do.
    /// </summary>
    private List<Item> GetMonstersArriveTop()
    {
        List<Node> nodeMonster = nodes.FindAll(a => a != null && a.item != null && a.item.IsMonster());
        List<Item> listMonster = new List<Item>();
        foreach (var node in nodeMonster)
        {
            Item monster = node.item;
            int col = monster.node.j;
            int rowMin = GetTopRowNum(col);
            if (monster.node.i == rowMin)
            {
                listMonster.Add(monster);
            }
        }

        return listMonster;
    }

    /// <summary>
    /// Walks a column from row i, default 0, and returns the first row whose node exists and can
    /// store an item. If rows 0 and 1 have no usable node and row 2 does, the result is 2. The
    /// recursion stops only at such a row, so the column needs one at or after row i.
    /// </summary>
    private int GetTopRowNum(int columnNum, int i = 0)
    {
        Node nextValidRow = GetNode(i, columnNum);
        // A null node is treated the same as a node that cannot store an item, and the search
        // moves on one row.
        if (nextValidRow != null && nextValidRow.CanStoreItem())
        {
            return i;
        }

        return GetTopRowNum(columnNum, i + 1);
    }
    #endregion

    /// <summary>
    /// Always returns false; MissionResultCheck decides a loss on its own and does not call it.
    /// </summary>
    private bool IsLevelFailed()
    {
        return false;
    }
}
