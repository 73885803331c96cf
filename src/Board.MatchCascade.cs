/*
 * Runs the match-and-cascade cycle of a turn as a coroutine, then the end-of-turn checks. Each
 * round it scans every node in four passes (same-colour, bomb, column/row and plain matches of
 * three or more), then destroys or merges each group and refills the board. Rounds repeat while
 * the refilled board still has a match of three, and each repeat raises the combo count. A shared
 * matchCount counter lets only one running copy go on to the end-of-turn work, which covers road
 * moves, monster moves, win or fail checks, hints, chocolate spread and combo words. Charge points
 * fly to the bottom UI and are added when the flight ends.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public partial class Board : MonoBehaviour
{
    /// <summary>
    /// Coroutine for one full cascade. swapLock is set back to false only on the paths that end the
    /// turn; the early exit at the matchCount guard leaves it as it is.
    /// </summary>
    IEnumerator DestroyMatches()
    {
        // Counts the extra rounds after the first. It stays 0 if the refill after the first round
        // makes no new match, so combo + 1 rounds have run.
        int combo = 0;
        // Set once any group in any round was merged. It is never cleared inside the loop, so
        // every later round also gets the extra pause.
        bool isCombineDestroy = false;
        // Each inner list is one matched group, copied out of the list that the node call
        // returned. There is one outer list per match kind.
        List<List<Item>> listlistMatchedRainbow = new List<List<Item>>();
        List<List<Item>> listlistMatchedBomb = new List<List<Item>>();
        List<List<Item>> listlistMatchedColRow = new List<List<Item>>();
        List<List<Item>> listlistMatchedNormal = new List<List<Item>>();

        // No matching starts while the magic charge runs. This is checked every 0.5 s.
        while(inMagicCharging)
        {
            yield return Yielders.GetWaitForSeconds(0.5f);
        }
        // One pass of this loop is one cascade round: find matches, resolve them, wait for
        // animations, refill. It ends at the break when no three-match is left.
        while(true)
        {
            // The groups from the last round are dropped so they are not handled twice.
            listlistMatchedRainbow.Clear();
            listlistMatchedBomb.Clear();
            listlistMatchedColRow.Clear();
            listlistMatchedNormal.Clear();
            yield return Yielders.GetWaitForSeconds(0.02f);
            // 设置combine 销毁对象
            List<Item> listMatchedRainbow = new List<Item>();
            // First pass, highest priority: same-colour groups from GetMatchesSame. Every node is
            // asked, but a node is skipped when CanGoToMatching is false.
            foreach (Node node in nodes)
            {
                // 如果node上的物品死亡，则跳过，继续寻找，避免一轮中同一物品处理2次
                if (!node.CanGoToMatching())
                {
                    continue;
                }

                if (listMatchedRainbow != null)
                {
                    // This clears the list returned for the previous node. That is why each group
                    // is copied into the cache below before the next node is handled.
                    listMatchedRainbow.Clear();
                }
                listMatchedRainbow = node.GetMatchesSame();

                if (listMatchedRainbow != null && listMatchedRainbow.Count > 0)
                {
                    // The butterfly check has an empty body, so it changes nothing.
                    if(listMatchedRainbow.Find(a=>a.IsButterfly())!=null)
                    {
                    }
                    List<Item> cache = new List<Item>(listMatchedRainbow);
                    listlistMatchedRainbow.Add(cache);
                    // Marks the whole group for merging before the bomb, column/row and normal
                    // passes run over the same nodes.
                    SetItemsToBeCombine(listMatchedRainbow);
                    isCombineDestroy = true;
                }
               
            }
            
            // 设置combine 销毁对象
            Node centerNode = null;
            List<Item> listMatchedBomb = new List<Item>();
            // Second pass: bomb-shaped groups, handled in the same way as the same-colour pass.
            foreach (Node node in nodes)
            {
                // 如果node上的物品死亡，则跳过，继续寻找，避免一轮中同一物品处理2次
                if (!node.CanGoToMatching())
                {
                    continue;
                }

                if (listMatchedBomb != null)
                {
                    listMatchedBomb.Clear();
                }
                listMatchedBomb = node.GetMatchesBomb();

                if (listMatchedBomb != null && listMatchedBomb.Count > 0)
                {
                    if(listMatchedBomb.Find(a=>a.IsButterfly())!=null)
                    {
                    }
                    List<Item> cache = new List<Item>(listMatchedBomb);
                    listlistMatchedBomb.Add(cache);
                    SetItemsToBeCombine(listMatchedBomb);
                    isCombineDestroy = true;
                }
            }

            // 设置combine 销毁对象
            Item combineTo = null;
            List<Item> listMatchedColRow = new List<Item>();
            // Third pass: column/row groups, again copied and marked for merging.
            foreach (Node node in nodes)
            {
                // 如果node上的物品死亡，则跳过，继续寻找，避免一轮中同一物品处理2次
                if (!node.CanGoToMatching())
                {
                    continue;
                }

                if (listMatchedColRow != null)
                {
                    listMatchedColRow.Clear();
                }
                listMatchedColRow = node.GetMatchesColRow();
                if (listMatchedColRow != null && listMatchedColRow.Count > 0)
                {
                    List<Item> cache = new List<Item>(listMatchedColRow);
                    listlistMatchedColRow.Add(cache);
                    SetItemsToBeCombine(listMatchedColRow);
                    isCombineDestroy = true;
                    if(listMatchedColRow.Find(a=>a.IsButterfly())!=null)
                    {
                    }
                }
            }


            // 设置消除对象
            List<Item> matchItems = new List<Item>();
            // Last pass: plain matches. These are only marked with toBeDestroy and do not merge
            // into a new item.
            foreach (Node node in nodes)
            {
                // 如果node上的物品死亡，则跳过，继续寻找，避免一轮中同一物品处理2次
                if (!node.CanGoToMatching())
                {
                    continue;
                }
                if (matchItems != null)
                {
                    matchItems.Clear();
                }
                matchItems = node.GetMatchesNormal();
                // A group needs at least three items; GetMatchesNormal results of one or two are
                // ignored.
                if (matchItems != null && matchItems.Count > 2)
                {
                    List<Item> cache = new List<Item>(matchItems);
                    listlistMatchedNormal.Add(cache);
                    for (int i = 0; i < matchItems.Count; i++)
                    {
                        matchItems[i].toBeDestroy = true;
                    }
                }
            }

            // 通知条目节点在的格子销毁物体
            // 然后销毁自身
            // 释放合成技能
            {
                // createFootCloth is cleared for each group, so only a rainbow group that touches
                // cloth spreads it.
                bool createFootCloth = false;
                // Resolves each same-colour group. Cloth may spread first, then every item is
                // merged toward one point, and then charge points are awarded.
                foreach(List<Item> listItem in listlistMatchedRainbow)
                {
                    createFootCloth = false;
                    Vector3 combineCenter = Vector3.zero;
                    // The group spreads cloth when at least one of its items stands on a node that
                    // already has footcloth.
                    foreach(Item item in listItem)
                    {
                        if(item.node.footcloth != null)
                        {
                            createFootCloth = true;
                            break;
                        }
                    }
                    if(createFootCloth)
                    {
                        // Every node in the group without cloth gets a new footcloth child at its
                        // origin. The footcloth target amount falls by one for each new cloth, but
                        // never below zero, and the target UI is refreshed each time.
                        foreach(Item item in listItem)
                        {
                            if(item.node.footcloth == null)
                            {
                                Node footNode = item.node;
                                GameObject footclothGO = Instantiate(Resources.Load("Prefabs/Items/footcloth"), footNode.transform) as GameObject;
                                footclothGO.transform.localPosition = Vector3.zero;
                                footclothGO.GetComponent<SpriteRenderer>().sortingOrder = SortingOrders.S_Footcloth;
                                footNode.footcloth = footclothGO.AddComponent<Footcloth>();
                                GameTarget gameTarget = LevelLoader.Instance.gameTargetData.Find(a=>a.type == TargetType.Footcloth);
                                if(gameTarget.amount > 0)
                                    gameTarget.amount--;
                                targetUI.UpdateTargetAmount();
                            }
                        }
                    }
                    // If an item in the group already has a pending next type, its position is the
                    // merge point. No new special item is chosen then.
                    if(listItem.Find(a=>a.next != ItemType.None))
                    {
                        Vector3 dest = listItem.Find(a=>a.next != ItemType.None).transform.position;
                        combineCenter = dest;
                        foreach(Item item in listItem)
                        {
                            item.DestroyByCombine(dest);
                            item.SetToSecondBomb();
                        }
                    }
                    else if(listItem != null && listItem.Count > 0)
                    {
                        // Otherwise the middle item becomes the rainbow cookie. With 5 items it is
                        // index (5-1)/2 = 2; with 6 items it is 5/2 = 2 as well. The Find on the
                        // next line then returns this item, unless an earlier item has a next
                        // type.
                        listItem[(listItem.Count - 1) / 2].Next = ItemType.CookieRainbow;
                        Vector3 dest = listItem.Find(a=>a.next != ItemType.None).transform.position;
                        combineCenter = dest;
                        foreach(Item item in listItem)
                        {
                            item.DestroyByCombine(dest);
                            item.SetToSecondBomb();
                        }
                    }
                    else
                    {
                        // This branch runs only for an empty group, where the loop does nothing.
                        foreach(Item item in listItem)
                        {
                            item.Destroy();
                            item.SetToSecondBomb();
                        }
                    }
                    // Charge grows with the square of the group size: a group of 5 sends 25
                    // points, which fly from the merge point. An empty group sends 0 points from
                    // the world origin.
                    AddChargePoint(listItem.Count * listItem.Count, combineCenter);
                }
            }
            {
                // Like the rainbow case, this flag is cleared for each bomb group.
                bool createFootCloth = false;
                // Bomb groups follow the same steps as same-colour groups; only the choice of the
                // new special item differs.
                foreach(List<Item> listItem in listlistMatchedBomb)
                {
                    createFootCloth = false;
                    foreach(Item item in listItem)
                    {
                        if(item.node.footcloth != null)
                        {
                            createFootCloth = true;
                            break;
                        }
                    }
                    if(createFootCloth)
                    {
                        foreach(Item item in listItem)
                        {
                            if(item.node.footcloth == null)
                            {
                                Node footNode = item.node;
                                GameObject footclothGO = Instantiate(Resources.Load("Prefabs/Items/footcloth"), footNode.transform) as GameObject;
                                footclothGO.transform.localPosition = Vector3.zero;
                                footclothGO.GetComponent<SpriteRenderer>().sortingOrder = SortingOrders.S_Footcloth;
                                footNode.footcloth = footclothGO.AddComponent<Footcloth>();
                                GameTarget gameTarget = LevelLoader.Instance.gameTargetData.Find(a=>a.type == TargetType.Footcloth);
                                if(gameTarget.amount > 0)
                                    gameTarget.amount--;
                                targetUI.UpdateTargetAmount();
                            }
                        }
                    }
                    Vector3 combineCenter = Vector3.zero;
                    if(listItem.Find(a=>a.next != ItemType.None))
                    {
                        Vector3 dest = listItem.Find(a=>a.next != ItemType.None).transform.position;
                        combineCenter = dest;
                        foreach(Item item in listItem)
                        {
                            item.DestroyByCombine(dest);
                            item.SetToSecondBomb();
                        }
                    }
                    else if(listItem != null && listItem.Count > 0)
                    {
                        // The center node comes from GetBombCombineCenter. Its item is given the
                        // bomb breaker that matches its own type.
                        centerNode = GetBombCombineCenter(listItem);
                        centerNode.item.Next = centerNode.item.GetBombBreaker(centerNode.item.type);
                        Vector3 dest = listItem.Find(a=>a.next != ItemType.None).transform.position;
                        combineCenter = dest;
                        foreach(Item item in listItem)
                        {
                            item.DestroyByCombine(dest);
                            item.SetToSecondBomb();
                        }
                    }
                    else
                    {
                        foreach(Item item in listItem)
                        {
                            item.Destroy();
                            item.SetToSecondBomb();
                        }
                    }
                    AddChargePoint(listItem.Count * listItem.Count, combineCenter);
                }
            }
            {
                // Like the other kinds, this flag is cleared for each col/row group.
                bool createFootCloth = false;
                // Column/row groups follow the same steps; the new item is chosen by drop time and
                // line direction.
                foreach(List<Item> listItem in listlistMatchedColRow)
                {
                    createFootCloth = false;
                    Vector3 combineCenter = Vector3.zero;
                    foreach(Item item in listItem)
                    {
                        if(item.node.footcloth != null)
                        {
                            createFootCloth = true;
                            break;
                        }
                    }
                    if(createFootCloth)
                    {
                        foreach(Item item in listItem)
                        {
                            if(item.node.footcloth == null)
                            {
                                Node footNode = item.node;
                                GameObject footclothGO = Instantiate(Resources.Load("Prefabs/Items/footcloth"), footNode.transform) as GameObject;
                                footclothGO.transform.localPosition = Vector3.zero;
                                footclothGO.GetComponent<SpriteRenderer>().sortingOrder = SortingOrders.S_Footcloth;
                                footNode.footcloth = footclothGO.AddComponent<Footcloth>();
                                GameTarget gameTarget = LevelLoader.Instance.gameTargetData.Find(a=>a.type == TargetType.Footcloth);
                                if(gameTarget.amount > 0)
                                    gameTarget.amount--;
                                targetUI.UpdateTargetAmount();
                            }
                        }
                    }
                    if(listItem.Find(a=>a.next != ItemType.None))
                    {
                        Vector3 dest = listItem.Find(a=>a.next != ItemType.None).transform.position;
                        combineCenter = dest;
                        foreach(Item item in listItem)
                        {
                            item.DestroyByCombine(dest);
                            item.SetToSecondBomb();
                        }
                    }
                    else if(listItem != null && listItem.Count > 0)
                    {
                        // The item whose drop finished last gets the breaker. On equal times the
                        // earlier index stays, because the test is strictly greater.
                        combineTo = listItem[0];
                        for (int i = 0; i < listItem.Count; i++) 
                        {
                            if (listItem[i].lastDropOverTime > combineTo.lastDropOverTime) 
                            {
                                combineTo = listItem[i];
                            }
                        }
                        // This reads the second item, so the group must hold at least two. The
                        // step between the first two items is passed with x and y swapped. For
                        // items at x = 1 and x = 2 on one row, dif is (-1, 0, 0) and the passed
                        // vector is (0, -1, 0).
                        Vector3 dif = listItem[0].transform.position - listItem[1].transform.position;
                        combineTo.Next = combineTo.GetColRowBreaker(combineTo.type, new Vector3(dif.y, dif.x, 0f));
                        Vector3 dest = listItem.Find(a=>a.next != ItemType.None).transform.position;
                        combineCenter = dest;
                        foreach(Item item in listItem)
                        {
                            item.DestroyByCombine(dest);
                            item.SetToSecondBomb();
                        }
                    }
                    else
                    {
                        foreach(Item item in listItem)
                        {
                            item.Destroy();
                            item.SetToSecondBomb();
                        }
                    }
                    AddChargePoint(listItem.Count * listItem.Count, combineCenter);
                }
            }

            {
                // Like the other kinds, this flag is cleared for each normal group.
                bool createFootCloth = false;
                // Normal groups only spread cloth and destroy their items; they award no charge
                // points.
                foreach(List<Item> listItem in listlistMatchedNormal)
                {
                    createFootCloth = false;
                    foreach(Item item in listItem)
                    {
                        if(item.node.footcloth != null)
                        {
                            createFootCloth = true;
                            break;
                        }
                    }
                    if(createFootCloth)
                    {
                        foreach(Item item in listItem)
                        {
                            if(item.node.footcloth == null)
                            {
                                Node footNode = item.node;
                                GameObject footclothGO = Instantiate(Resources.Load("Prefabs/Items/footcloth"), footNode.transform) as GameObject;
                                footclothGO.transform.localPosition = Vector3.zero;
                                footclothGO.GetComponent<SpriteRenderer>().sortingOrder = SortingOrders.S_Footcloth;
                                footNode.footcloth = footclothGO.AddComponent<Footcloth>();
                                GameTarget gameTarget = LevelLoader.Instance.gameTargetData.Find(a=>a.type == TargetType.Footcloth);
                                if(gameTarget.amount > 0)
                                    gameTarget.amount--;
                                targetUI.UpdateTargetAmount();
                            }
                        }
                    }
                    foreach(Item item in listItem)
                    {
                        // A bomb breaker inside a plain match is set to its second bomb before it
                        // is destroyed.
                        if(item.IsBombBreaker())
                        {
                            item.SetToSecondBomb();
                        }
                        item.Destroy();
                    }
                }
            }
            // The combo sound plays each round with the current count, so the first round passes
            // 0.
            AudioManager.Instance.PlaySoundCombo(combo);
            // Refill waits until every flying and destroying item has finished. Otherwise new
            // items could be generated under pieces that are still animating.
            while (FlyingItem > 0)
            {
                yield return Yielders.GetWaitForSeconds(0.02f);
            }
            while (DestroyingItem > 0)//后面重新设计消除逻辑，被合成消除的，不会执行消除函数的，所以这里不用考虑是否不成功
            {
                yield return Yielders.GetWaitForSeconds(0.02f);
            }
            yield return Yielders.GetWaitForSeconds(0.02f);

            // After any merge in this turn, every later round adds a waitTime04 pause before
            // refilling.
            if (isCombineDestroy)
            {
                //最后清理其他物品前稍微顿一下
                yield return Yielders.GetWaitForSeconds(waitTime04);
            }

            // A big cross clear adds one waitTime02 pause and resets its flag, so the pause
            // happens once for each cross.
            if (inBigCross)
            {
                //大十字消除后有个不那么快的动画
                yield return Yielders.GetWaitForSeconds(waitTime02);
                inBigCross = false;
            }
            // Generate and fill run again every 0.02 s until DroppingItem reaches zero, so the
            // board is fully settled before the match check.
            GenerateNewItem();

            Fill();
            yield return Yielders.GetWaitForSeconds(0.02f);
            while (DroppingItem > 0)
            {
                GenerateNewItem();
                Fill();
                yield return Yielders.GetWaitForSeconds(0.02f);
            }
            // The round ends the loop when GetMatches with no direction and length 3 returns
            // nothing. Otherwise combo goes up and the loop runs again.
            if (GetMatches(FindDirection.None, 3).Count <= 0)
            {
                break;
            }
            combo++;
        }
        // Re-entry guard. If another copy has already passed this point and not yet reached its
        // final decrement, matchCount rises above 1. This copy then undoes its own increment and
        // ends, and the first copy does the end-of-turn work.
        matchCount++;
        if (matchCount > 1)
        {
            matchCount -= 1;
            yield break;
        }
        // End-of-turn work runs only in the Idle state. In any other state the coroutine goes
        // straight to the cleanup at the end.
        if (state == GameState.Idle)
        {
            //查询是否进行路”转动
            while (WaitForRoadMove())
            {
                yield return Yielders.GetWaitForSeconds(0.02f);
            }

            if (CanRoadMove())
            {
                // Road items are locked and the squeak plays before RoadMove runs to its end.
                LockItemsInRoad();
                yield return Yielders.GetWaitForSeconds(0.02f);
                //吱吱叫声音
                AudioManager.Instance.PlaySoundRoad();

                yield return StartCoroutine(RoadMove());

                // Waits at most about 1 s for roadMoveItemCount to reach zero, checking every 0.1
                // s. Then FindMatches rescans the board after the move.
                float timer = Time.time;
                while (roadMoveItemCount > 0) {
                    if (Time.time - timer > 1f) {
                        break;
                    }
                    yield return Yielders.GetWaitForSeconds(0.1f);
                }
                FindMatches();
                yield return Yielders.GetWaitForSeconds(0.1f);
            }


            // Time mode: the turn can end only while TimeLeft is above zero. Otherwise the game is
            // either won or lost here.
            if (timeMode) {
                if (TimeLeft > 0) {
                    if (IsLevelComplete()) {
                        // OnLevelComplete is started but not waited for, so monster, hint and
                        // chocolate steps in this branch still run after it.
                        StartCoroutine(OnLevelComplete());
                    }
                    yield return Yielders.GetWaitForSeconds(0.5f);
                    if (CanMoveMonster()) {
                        yield return new WaitForEndOfFrame();

                        FindMatches();
                        yield return Yielders.GetWaitForSeconds(0.5f);
                    }

                    //先随便设置一下
                    if (!GetHintByRainbow() && !GetHintByColRowBomb() && !GetHintByColor()) {
                        yield return Yielders.GetWaitForSeconds(1f);
                        StartCoroutine(NoMatchesRegenerateCoroutine());
                    }

                    Hint();
                    // Chocolate spreads only after a turn caused by a swap in which no chocolate
                    // was destroyed. Both flags are then reset for the next turn.
                    if (findMatchesCauseBySwap) {
                        if (!destroyedChocolate) {
                            ChocolateSpread();
                        }
                        destroyedChocolate = false;
                    }
                    findMatchesCauseBySwap = false;
                } else {
                    // Time is up: a completed level wins and returns at once. Otherwise the game
                    // fails.
                    if (IsLevelComplete()) {
                        stopTimer = true;
                        state = GameState.GameWin;
                        yield return Yielders.GetWaitForSeconds(0.5f);
                        winUI.Show();
                        yield break;
                    } else {
                        stopTimer = true;
                        state = GameState.GameFailed;
                        yield return Yielders.GetWaitForSeconds(0.5f);
                        // This path leaves before the shared decrement at the end, and play
                        // goes on if the player buys more time.
                        matchCount--;
                        swapLock = false;

                        outofmoveUI.Show();
                        outofmoveUI.ShowNoMoreTime();
                        yield break;
                    }
                }
            } else {
                // Move mode: monster and hint steps run only while moves are left. With no moves
                // left this block does nothing.
                if (MoveLeft > 0) {
                    if (CanMoveMonster()) {
                        yield return StartCoroutine(MoveMonster());
                        // Any monster that reaches the top after moving fails the level. MoveLeft
                        // is set to 0 and the out-of-moves UI is shown.
                        List<Item> arriveTopMonsters = GetMonstersArriveTop();
                        if (arriveTopMonsters != null && arriveTopMonsters.Count > 0) {
                            Debug.Log("GameOver! Monster Arrive Top!");

                            state = GameState.GameFailed;
                            yield return Yielders.GetWaitForSeconds(0.5f);

                            //官选,让怪物播放消失动画，再销毁
                            foreach (var monster in arriveTopMonsters) {
                                // Each such monster's first child moves to the FX layer, scales up
                                // five times over 1 s and fades over 0.9 s. The monster is
                                // destroyed when the scale tween completes.
                                monster.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("FX");
                                monster.transform.GetChild(0).DOScale(Vector3.one * 5f,  1f)
                                    .SetEase(Ease.OutExpo)
                                    .OnComplete(() => {
                                        monster.Destroy(true);
                                    });
                                monster.transform.GetChild(0).GetComponent<SpriteRenderer>().DOFade(0f, 0.9f);
                            }
                            MoveLeft = 0;
                            matchCount--;

                            swapLock = false;
                            yield return Yielders.GetWaitForSeconds(0.5f);
                            outofmoveUI.Show();
                            yield break;
                        }
                        yield return Yielders.GetWaitForSeconds(0.02f);

                        FindMatches();
                        yield return Yielders.GetWaitForSeconds(0.5f);

                    }

                    //先随便设置一下
                    if (!GetHintByRainbow() && !GetHintByColRowBomb() && !GetHintByColor()) {
                        yield return Yielders.GetWaitForSeconds(1f);
                        StartCoroutine(NoMatchesRegenerateCoroutine());
                    }

                    Hint();
                    if (findMatchesCauseBySwap) {
                        if (!destroyedChocolate) {
                            ChocolateSpread();
                        }
                        destroyedChocolate = false;
                    }
                    findMatchesCauseBySwap = false;
                }
            }

            // If any time bomb has run out, every expired bomb goes off and the level fails. This
            // is checked after the hint step, and the list is fetched a second time for the loop.
            if (CheckTimebombTimeOver().Count > 0) {
                state = GameState.GameFailed;
                TimeBombTimeOver = true;
                List<Item> bombs = CheckTimebombTimeOver();
                foreach (Item bomb in bombs) {
                    bomb.TimebombBomb();
                }
                yield return Yielders.GetWaitForSeconds(0.09f);
                outofmoveUI.Show();
                matchCount -= 1;
                yield break;
            }

            // Combo words need at least one extra round, 6 s since the last word and an Idle
            // state. A combo of 1 shows nothing; 2, 3 and 4 or more each play their own sound and
            // word.
            if (combo >= 1 && Time.time - 6 > timeLastShowComboWord && state == GameState.Idle) {
                if (combo == 1) {
                } else if (combo == 2) {
                    AudioManager.Instance.PlaySoundAmazing();
                    tipWordUI.Show("Textures/word/word_amaze");
                } else if (combo == 3) {
                    AudioManager.Instance.PlaySoundExcited();
                    tipWordUI.Show("Textures/word/word_excited");
                } else if (combo >= 4) {
                    AudioManager.Instance.PlaySoundIncredible();
                    tipWordUI.Show("Textures/word/word_incredible");
                }
                timeLastShowComboWord = Time.time;

            }
        }

        // Normal end of a turn: the road list is cleared, this copy's guard increment is undone
        // and swaps are allowed again.
        roadMoveItemList.Clear();

        matchCount--;

        swapLock = false;
    }

    /// <summary>
    /// Adds charge at once, with no effect and no state check.
    /// </summary>
    public void AddChargePoint(int count)
    {
        ChargePoint += count;
    }

    /// <summary>
    /// Adds charge after a 1 s effect flight from startPos to the bottom UI's effect center. It is
    /// skipped in bonus time, on failure and on win, but the state is checked only when the flight
    /// starts.
    /// </summary>
    public void AddChargePoint(int count, Vector3 startPos)
    {
        if (state == GameState.BonusTime || state == GameState.GameFailed || state == GameState.GameWin) {
            return;
        }
        // Both ends of the flight are put at z = 80.
        startPos.z = 80f;
        GameObject flyEffect = Instantiate(Resources.Load("Effects/Common/effect_juneng_fly")) as GameObject;
        flyEffect.transform.position = startPos;
        Vector3 endPos = bottomUI.effectCenter.transform.position;
        endPos.z = 80f;
        // The points are added and the UI hit plays when the tween completes. The effect object is
        // destroyed 0.5 s after it arrives.
        flyEffect.transform.DOMove(endPos,1f).SetEase(Ease.InOutSine).OnComplete(()=>{
            Destroy(flyEffect,0.5f);
            ChargePoint += count;
            bottomUI.OnHit();
        });
    }

    /// <summary>
    /// Starts the DestroyMatchesAfterSwitch coroutine on this board.
    /// </summary>
    public void FindMatchesAfterSwitch()
    {
        StartCoroutine(DestroyMatchesAfterSwitch());
    }
}
