/*
 * Handles the late phases of a match board: a fish effect that destroys up to three random items,
 * a bonus sequence that turns leftover moves or seconds into breakers before the win screen, a
 * reshuffle when no match is left, and the counting of destroyed or collected pieces against the
 * level goals. The FlyingItem counter is shared by these parts: it rises while a fish or a
 * collected piece is in flight and falls when it lands, and the shuffle will not start while it is
 * above zero. Goal progress is kept in the GameTarget entries of
 * LevelLoader.Instance.gameTargetData. Their amounts are only lowered while above zero and are
 * then shown through targetUI.UpdateTargetAmount. Timed sequences are coroutines paced by Yielders
 * waits, and they poll these counters and the game state before moving on.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using System.Threading;
using Spine.Unity;

public partial class Board : MonoBehaviour
{
    /// <summary>
    /// Picks up to three distinct random items and throws a fish sprite in the source item's colour
    /// at each. A candidate must not be destroying, must not already be a fish target, and must not
    /// be a rainbow breaker or a butterfly. A target item is destroyed only when its fish lands.
    /// FlyingItem goes up once per launched fish and down once on every exit. With 5 candidates,
    /// the counter ends two higher than on entry until the three fish land and each one takes one
    /// back.
    /// </summary>
    public void DestroyButterfly(Item item)
    {
        int maxFish = 3;
        List<Item> candidates = new List<Item>();
        foreach (Item candidate in GetListItem())
        {
            // butterflyFlyingToList holds items a fish is already flying to, so a later call
            // cannot aim at the same item while an earlier fish is still airborne.
            if (candidate != null && !candidate.destroying && !butterflyFlyingToList.Contains(candidate) && !candidate.IsRainbowBreaker() && !candidate.IsButterfly())
            {
                candidates.Add(candidate);
            }
        }

        List<Item> resultList = new List<Item>();
        if (candidates == null || candidates.Count <= 0)
        {
            FlyingItem--;
            return;
        }
        else
        {
            // With fewer candidates than maxFish, all of them are taken. Otherwise three are drawn
            // and each is removed from the pool so none repeats; for example, 5 candidates leave 2
            // behind.
            if (candidates.Count < maxFish)
            {
                resultList.AddRange(candidates);
            }
            else {
                for (int i = 0; i < maxFish; i++)
                {
                    Item randItem = candidates[UnityEngine.Random.Range(0, candidates.Count)];
                    resultList.Add(randItem);
                    candidates.Remove(randItem);
                }
            }
        }

        for (int i = 0; i < resultList.Count; i++)
        {
            Item selectItem = resultList[i];
            butterflyFlyingToList.Add(selectItem);
            // The fish sprite and its animation state are chosen from the source item's colour
            // minus one, so colour 1 uses fish0 and FishAnim0.
            var resFish = "Textures/symbol/fish" + (item.color - 1);
            GameObject go = ResourceManager.CreateSprite(resFish, transform, 6);
            AudioManager.Instance.PlaySound("Sound/sound_item_birdfly");
            /* throw anim */
            Animator fishAnimator = go.AddComponent<Animator>();
            fishAnimator.runtimeAnimatorController = (RuntimeAnimatorController)ResMgr.GetInstance().LoadAssetSync("Animator/Fish", typeof(RuntimeAnimatorController));
            fishAnimator.Play("FishAnim" + (item.color - 1));

            go.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
            Vector3 startPos = item.transform.position;
            Vector3 targetPos = selectItem.transform.position;
            Vector3 middelPos = startPos + (targetPos - startPos) / 2;
            Vector3 normal = Quaternion.Euler(0, startPos.x < targetPos.x ? -90 : 90, 0) * middelPos.normalized * 2f;
            middelPos = middelPos + normal;
            middelPos = startPos + new Vector3(startPos.x > targetPos.x ? -0.5f : 0.5f, 1, 0);

            // Both ends share z -19, so the distance below is measured on a single plane.
            startPos.z = -19;
            targetPos.z = -19;

            // The sprite is mirrored horizontally when the target lies to the right of the source.
            if (startPos.x < targetPos.x)
            {
                go.transform.localScale = new Vector3(-1, 1, 1);
            }
            go.transform.position = startPos;
            FlyingItem++;
            float speed = 5;
            // Flight uses a constant 5 units per second: a target 4 units away takes 0.8 s, eased
            // with InSine.
            float time = Vector3.Distance(startPos, targetPos) / speed;

            // On landing, the counter is lowered, the fish removed and the target destroyed. Only
            // then is the target released from butterflyFlyingToList, so it stays excluded from
            // other fish until it is destroyed.
            go.transform.DOMove(targetPos, time).SetEase(Ease.InSine).onComplete += () =>
            {
                FlyingItem--;
                Destroy(go);
                selectItem.Destroy(false, true);

                butterflyFlyingToList.Remove(selectItem);
            };
        }
        FlyingItem--;
    }

    IEnumerator StartDestroyButterflyFlyingToList()
    {
        yield return Yielders.GetWaitForSeconds(0.1f);
    }
    #region Bonus time

    /// <summary>
    /// Spends what remains of the move or time budget on cookies that become random breakers. It
    /// then keeps firing every destroyable special on the board until none is left. Finally it
    /// waits for the board to settle before switching state to GameWin and showing the win UI.
    /// </summary>
    IEnumerator BonusTime()
    {
        targetUI.Hide();

        yield return Yielders.GetWaitForSeconds(0.5f);

        topUI.ShowCoin();

        int cookieCount = 0;
        // In time mode the budget is the seconds left; otherwise it is the moves left. One cookie
        // is consumed per unit.
        if (timeMode)
        {
            cookieCount = TimeLeft;
        }
        else
        {
            cookieCount = MoveLeft;
        }

        List<Item> cookis = new List<Item>();
        if (cookieCount > 0)
        {
            // GetRandomCookies may return fewer cookies than the budget, so only as many moves or
            // seconds are spent as there are cookies; for example, 8 moves and 5 cookies leave
            // MoveLeft at 3.
            List<Item> cookies = GetRandomCookies(cookieCount);

            foreach (Item cookie in cookies)
            {
                // Each cookie is given a random breaker type before it is destroyed. The 0.1 s
                // wait paces the countdown one cookie at a time, and the time display is refreshed
                // only in time mode.
                cookie.SetRandomCookieBreakerNextType();
                if (timeMode)
                {
                    TimeLeft--;
                    topUI.UpdateTime(TimeLeft);
                }
                else
                {
                    MoveLeft--;
                }
                cookie.Destroy(false, true);
                yield return Yielders.GetWaitForSeconds(0.1f);
            }
        }
        yield return Yielders.GetWaitForSeconds(0.35f);

        // The list is rebuilt on every pass because blasts, refills and match cascades can create
        // new specials. Specials on locked nodes are never included, so they are not waited for
        // here.
        while (GetAllDestroyableSpecialItems().Count > 0)
        {
            List<Item> special = GetAllDestroyableSpecialItems();
            while (special.Count > 0)
            {
                // Specials are fired in random order from a snapshot list. An entry already
                // destroyed by an earlier blast compares equal to null under Unity's object
                // equality and is simply removed when reached.
                Item item = special[UnityEngine.Random.Range(0, special.Count)];
                if (item != null)
                {
                    Vector3 startPos = item.transform.position;

                    // A rainbow with no oil, lock or movable oil on it goes through
                    // RainbowWithNothing. The loop then polls every 0.6 s until inRainbowDestroy
                    // is false before moving to the next special. Any other special is destroyed
                    // directly. In both cases a coin collection starts from the item's former
                    // position.
                    if (item.IsCookieRainbow() && item.node.oil == null && item.node.lockScript == null && item.movableOil == null)
                    {
                        special.Remove(item);

                        yield return Yielders.GetWaitForSeconds(0.25f);
                        inRainbowDestroy = true;
                        RainbowWithNothing(item);

                        while (inRainbowDestroy)
                        {
                            yield return Yielders.GetWaitForSeconds(0.6f);
                        }
                        StartCoroutine(CollectCoinCoroutine(startPos));
                    }
                    else
                    {
                        item.Destroy(false, true);
                        yield return Yielders.GetWaitForSeconds(0.05f);
                        StartCoroutine(CollectCoinCoroutine(startPos));
                        special.Remove(item);
                    }
                }
                else
                {
                    special.Remove(item);
                }
            }

            // After a round of blasts the board is refilled: new items are generated and filled in
            // 0.02 s steps, repeating while DroppingItem is above zero. DestroyMatches is then
            // awaited, so matches formed by the refill resolve before specials are counted again.
            GenerateNewItem();
            yield return Yielders.GetWaitForSeconds(0.02f);
            Fill();
            yield return Yielders.GetWaitForSeconds(0.02f);

            while (DroppingItem > 0)
            {
                GenerateNewItem();
                yield return Yielders.GetWaitForSeconds(0.02f);
                Fill();
                yield return Yielders.GetWaitForSeconds(0.02f);
            }
            yield return Yielders.GetWaitForSeconds(0.02f);

            yield return StartCoroutine(DestroyMatches());

        }

        // The board must be idle, with nothing destroying and nothing dropping, before the state
        // turns to GameWin.
        while (DestroyingItem > 0)
        {
            yield return Yielders.GetWaitForSeconds(0.1f);
        }
        yield return new WaitForEndOfFrame();
        /* wait for all the item fall to the bottom */
        while (DroppingItem > 0)
        {
            yield return Yielders.GetWaitForSeconds(0.1f);
        }
        yield return new WaitForEndOfFrame();

        yield return Yielders.GetWaitForSeconds(0.5f);
        state = GameState.GameWin;

        yield return Yielders.GetWaitForSeconds(0.5f);
        // An interstitial for the success page is requested just before the win UI is shown.
        AndroidSDKManager.Instance.ShowInterstitial(SDKAgent.PAGE_SUCCESS);
        winUI.Show();
        yield break;
    }

    /// <summary>
    /// Returns up to moveLeft distinct cookies chosen at random, ignoring nulls and items without a
    /// node. Each pick is removed from the pool so none repeats. With fewer cookies than moveLeft,
    /// all of them are returned in random order; a value of zero or less returns an empty list.
    /// </summary>
    List<Item> GetRandomCookies(int moveLeft)
    {
        List<Item> cookies = new List<Item>();
        List<Item> cookieList = new List<Item>();

        foreach (Item item in GetListItem())
        {
            if (item == null || item.node == null || !item.IsCookie())
            {
                continue;
            }

            cookieList.Add(item);
        }

        while (cookies.Count < moveLeft && cookieList.Count > 0)
        {
            Item randItem = cookieList[UnityEngine.Random.Range(0, cookieList.Count)];
            cookies.Add(randItem);
            cookieList.Remove(randItem);
        }
        return cookies;
    }

    /// <summary>
    /// Collects every row, column and bomb breaker and every rainbow cookie that sits on a node,
    /// whether the node is locked or not.
    /// </summary>
    List<Item> GetAllSpecialItems()
    {
        List<Item> specialItems = new List<Item>();
        foreach (Item item in GetListItem())
        {
            if (item == null || item.node == null)
            {
                continue;
            }
            if (item.IsColOrRowBreaker() || item.IsCookieRainbow() || item.IsBombBreaker())
            {
                specialItems.Add(item);
            }
        }
        return specialItems;
    }

    /// <summary>
    /// Uses the same selection as GetAllSpecialItems but skips items on locked nodes; BonusTime
    /// loops until this list comes back empty.
    /// </summary>
    List<Item> GetAllDestroyableSpecialItems()
    {
        List<Item> specialItems = new List<Item>();
        foreach (Item item in GetListItem())
        {
            if (item == null || item.node == null)
            {
                continue;
            }
            if (item.node.lockScript != null)
            {
                continue;
            }
            if (item.IsColOrRowBreaker() || item.IsCookieRainbow() || item.IsBombBreaker())
            {
                specialItems.Add(item);
            }
        }
        return specialItems;
    }

    #endregion

    #region no match and regenerate

    /// <summary>
    /// Replaces the movable, ordinary items with fresh ones through a shrink-and-respawn animation,
    /// then calls action after 1.2 s of waits. If the previous shuffle was less than 10 seconds
    /// ago, one random node is first turned into a Cookie1BombBreaker. That node must be able to
    /// store an item and must not hold a hard stone; it is converted by changing its item, or by
    /// generating one if it is empty.
    /// </summary>
    private IEnumerator NoMatchesRegenerate(System.Action action)
    {
        bool generateBreaker = false;

        if (Time.time - lastNoMatchTime < 10)
        {
            generateBreaker = true;
            // Random nodes are drawn until one qualifies; null nodes, nodes that cannot store an
            // item, and nodes holding a hard stone cause a redraw.
            while (true)
            {
                Node nd = nodes[UnityEngine.Random.Range(0, nodes.Count)];
                if (nd != null)
                {
                    if (!nd.CanStoreItem())
                    {
                        continue;
                    }
                    if (nd.item != null && nd.item.IsHardStone())
                    {
                        continue;
                    }
                    if (nd.item != null)
                    {
                        nd.item.ChangeType(ItemType.Cookie1BombBreaker);
                    }
                    else
                    {
                        nd.GenerateItem(ItemType.Cookie1BombBreaker);
                    }
                    break;
                }
            }
        }
        // The timestamp is refreshed on every shuffle, so a shuffle at 35 s following one at 28 s
        // adds a bomb breaker.
        lastNoMatchTime = Time.time;

        List<Node> listNodeChange = new List<Node>();
        for (int i = 0; i < nodes.Count; i++)
        {
            if (nodes[i] != null && nodes[i].item != null)
            {
                Item item = nodes[i].item;
                if (item.Movable())
                {
                    if (item.IsCoconut() || item.IsCollectable() || item.IsTimebomb() || item.IsCookieRainbow() ||
                        item.IsBreaker() || item.IsMonster() || item.IsEgg() || item.IsMoveStaticStone())
                    {
                        //coconut can't not be changed
                        //collectable can't change too, or will fly to the bottom
                        //timebomb can't change too or it will create a wrong target node
                        //rainbow can't be changed cause it is in the destroy list
                        //breaker can't change cause it is the item will destory the target i,j node

                        //monster can't change
                        //stone change and it will show the win anim
                        //egg who know what will happen
                        continue;
                    }

                    MovableOil oil = null;
                    if (item.movableOil != null)
                    {
                        oil = item.movableOil;
                    }

                    // The node is remembered, and its item shrinks to zero over 0.8 s before its
                    // GameObject is destroyed; nothing here clears the node's reference meanwhile.
                    listNodeChange.Add(item.node);
                    item.transform.DOScale(0, 0.8f).SetEase(Ease.InBack).OnComplete(() =>
                    {
                        Destroy(item.gameObject);
                    });
                }
            }
        }

        yield return Yielders.GetWaitForSeconds(0.3f);

        // At 0.3 s into the shrink, fruit that are not breakers spawn a clearing particle chosen
        // by colour minus one.
        foreach (Node nd in listNodeChange)
        {
            if (nd == null || nd.item == null)
            {
                continue;
            }
            if (nd.item.IsFruit() && !nd.item.IsBreaker())
            {
                ParticleManager.Instance.SpawnParticle("Effects/Common/effect_xiaochu_f" + (nd.item.color - 1), nd.item.transform.position, null, -2f);
            }
        }
        yield return Yielders.GetWaitForSeconds(0.55f);

        // By this point 0.85 s have passed, which is longer than the 0.8 s shrink, so destroyed
        // items compare equal to null. Only those nodes get a new item, flagged to show its spawn
        // animation. Nodes whose item still exists are skipped.
        foreach (Node nd in listNodeChange)
        {
            if (nd.item != null)
            {
                continue;
            }
            nd.GenerateItem();
            nd.item.showSpawnAnim = true;
        }

        yield return Yielders.GetWaitForSeconds(0.35f);
        // The callback runs after a further 0.35 s.
        if (action != null)
        {
            action();
        }


    }

    /// <summary>
    /// Guards and starts a shuffle. It returns without doing anything while any item is flying,
    /// while any node holds a dropping or destroying item, or while the state is not WaitUserSwap.
    /// Switching to NoMatchesRegenerate blocks a second shuffle until OnRegenerateBoardAnimComplete
    /// restores WaitUserSwap.
    /// </summary>
    private IEnumerator NoMatchesRegenerateCoroutine()
    {
        /* 如果有掉落动画结束再交换 */
        while (FlyingItem > 0) {
            yield break;
        }
        if (nodes.Find(a => a != null && a.item != null && (a.item.dropping || a.item.destroying)))
        {
            Debug.Log("Can't Regenerate Because There some item dropping");
            yield break;
        }
        if (state == GameState.WaitUserSwap)
        {
            state = GameState.NoMatchesRegenerate;
        }
        else
        {
            yield break;
        }

        // Exit markers are hidden for the duration of the shuffle and shown again by the
        // completion callback.
        foreach (var exit in map_exit_symbols)
        {
            exit.SetActive(false);
        }

        AudioManager.Instance.PlaySound("Sound/word_shuffling");
        tipWordUI.Show("Textures/word/word_shuffing");
        // When the animation ends, the state is restored first, and then FindMatches runs on the
        // new items.
        StartCoroutine(NoMatchesRegenerate(delegate ()
        {
            OnRegenerateBoardAnimComplete();

            FindMatches();
        }));
        yield break;
    }

    /// <summary>
    /// Returns the board to player input, shows a hint and re-enables the exit markers that were
    /// hidden when the shuffle began.
    /// </summary>
    private void OnRegenerateBoardAnimComplete()
    {
        state = GameState.WaitUserSwap;

        Hint();

        foreach (var exit in map_exit_symbols)
        {
            exit.SetActive(true);
        }
    }
    #endregion

    #region Collect

    /// <summary>
    /// Flies a cleared bear animation from its board position to its goal icon, then counts it. The
    /// object is tracked in collectingItemGoList while in flight. FlyingItem stays raised from the
    /// end of the 0.5 s delay until arrival.
    /// </summary>
    IEnumerator CollectBearCoroutine(GameObject collectingItem, Vector3 startPos, TargetType targetType, bool decrease, GameTarget wantedTarget)
    {
        collectingItemGoList.Add(collectingItem);
        yield return Yielders.GetWaitForSeconds(0.5f);
        collectingItem.GetComponent<MeshRenderer>().sortingOrder = 11;
        FlyingItem++;

        startPos.z = -19;
        collectingItem.transform.position = startPos;
        Vector3 targetPos = targetUI.GetTargetItemPosition(wantedTarget);
        targetPos.z = -19;

        bool isLeft = targetPos.x < startPos.x;
        Vector3 posCenter = startPos + (isLeft ? new Vector3(1.3f, -1.7f, 0) : new Vector3(-1.3f, -1.7f, 0));
        Vector3 posCenter2 = startPos + (isLeft ? new Vector3(3f, 0, 0) : new Vector3(-3f, 0, 0));
        Vector3[] path = new Vector3[]
        {
            startPos, posCenter, posCenter2, targetPos
        };

        float time = UnityEngine.Random.Range(0.7f, 0.9f);
        float speed = 15;
        // Duration is the planar distance at 15 units per second; for example, 6 units take 0.4 s.
        time = Vector3.Distance(new Vector3(startPos.x, startPos.y, 0), new Vector3(targetPos.x, targetPos.y, 0)) / speed;

        var beginScale = collectingItem.transform.localScale;
        Vector3 endScale = 0.2f * Vector3.one;
        var startTime = Time.time;
        bool decreaseAmount = true;
        #region 自定义bend参数    
        float timer = 0;
        float bendingFactor = 3;
        float bendingDist = 5;

        // The sideways bulge grows with distance at 3 per 5 units, so a 10-unit flight gets a
        // factor of 6.
        bendingFactor =  Vector3.Distance(startPos, targetPos) / bendingDist * bendingFactor;
        while (timer <= time)
        {
            timer += Time.deltaTime;
            // With x = timer/time, t equals 1 - cos(πx/2). It is 0 at the start, about 0.29
            // halfway and 1 at the end, so the flight starts slowly and speeds up. Meanwhile the
            // scale shrinks linearly to 0.2.
            float t = Mathf.Sin(((timer) / time)*Mathf.PI/2+ 1.5f*Mathf.PI)+1f;
            collectingItem.transform.localScale = Vector3.Lerp(beginScale, endScale, timer / time);
            collectingItem.transform.position = Vector3.Lerp(startPos, targetPos, t);
            // Each component equals cos(πt/2) - (1 - t), which is 0 at both ends and about 0.21 at
            // t = 0.5. The offset added to x and y therefore peaks mid-flight, about 1.24 units
            // with a factor of 6, and the item ends on the target.
            Vector3 bend = new Vector3(Mathf.Sin(t *Mathf.PI/2 + Mathf.PI/2) - (-t+1), Mathf.Sin(t *Mathf.PI/2 + Mathf.PI/2) - (-t+1), Mathf.Sin(t *Mathf.PI/2 + Mathf.PI/2) - (-t+1) ) ;

            collectingItem.transform.position += new Vector3(bendingFactor * bend.x, bendingFactor * bend.y, 0) ;
            yield return null;
        }
        #endregion

        // The goal amount never drops below zero. The UI is refreshed, and FindMatches is called
        // again after the object is removed and FlyingItem lowered.
        if (wantedTarget.amount > 0)
        {
            wantedTarget.amount--;
        }

        targetUI.UpdateTargetAmount();

        if (IsLevelComplete() && IsLevelComplete())
        {
            FindMatches();
        }

        if (collectingItemGoList.Contains(collectingItem))
        {
            collectingItemGoList.Remove(collectingItem);
        }
        AudioManager.Instance.PlaySoundCollect();
        Destroy(collectingItem.gameObject);

        FlyingItem--;
        FindMatches();
    }

    /// <summary>
    /// Updates goals after a jelly is cleared. For a Bear goal it checks each bear layer entry
    /// whose type is not "0", "1" or "2" and that is not yet cleared; a bear is freed once none of
    /// its nodes still holds jelly. For a Jelly goal it lowers the amount by one, and only for
    /// Jelly1 jelly. A null jelly still lets bears be checked.
    /// </summary>
    public void CollectJelly(Jelly jelly)
    {
        List<GameTarget> targets = LevelLoader.Instance.gameTargetData;

        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i].type == TargetType.Bear)
            {
                // An empty or missing bear layer list returns from the whole method, so later
                // goals in the list are not processed on this call.
                if (Util.IsNullOrEmpty(LevelLoader.Instance.bearLayerData))
                {
                    return;
                }
                List<TargetBearData> bearList = LevelLoader.Instance.bearLayerData;
                for (int j = 0; j < LevelLoader.Instance.bearLayerData.Count; j++)
                {
                    if (bearList[j].type != "0" && bearList[j].type != "1" && bearList[j].type != "2" && !bearList[j].cleared)
                    {
                        bool clearFinish = true;
                        // A bear entry with no nodes is skipped and is never marked cleared here.
                        if(Util.IsNullOrEmpty(bearList[j].nodes)) {
                            continue;
                        }
                        foreach(Node node in bearList[j].nodes) {
                            try {
                                if(node != null && node.jelly != null) {
                                clearFinish = false;
                            }
                            }catch(System.Exception) {
                                throw;
                            }
                        }
                        // The entry is marked cleared first, so later calls skip it. The static
                        // bear sprite is then replaced by a jellybear Spine animation at the same
                        // position and scale. The flight coroutine lowers the goal when it
                        // arrives.
                        if (clearFinish)
                        {
                            GameTarget gameTarget = targets[i];
                            TargetBearData bearData = bearList[j];
                            bearList[j].cleared = true;
                            bearData.bearGameObject.GetComponent<SpriteRenderer>().sortingOrder = 119;
                            GameObject bearGo = bearData.bearGameObject;
                            GameObject collectingGameObject = Instantiate(Resources.Load("Prefabs/SpineAnim/jellybear")) as GameObject;
                            AudioManager.Instance.PlaySound("Sound/sound_clear_bear");
                            collectingGameObject.transform.position = bearGo.transform.position;
                            collectingGameObject.transform.localScale = bearGo.transform.localScale;
                           Vector3 jellyPos = bearGo.transform.position;
                            bearGo.layer = LayerMask.NameToLayer("UI");
                            collectingGameObject.layer = LayerMask.NameToLayer("UI");
                            // A bear rotated exactly 90 degrees about z plays jellybear_heng; any
                            // other angle plays jellybear_shu.
                            if (bearGo.transform.eulerAngles.z == 90)
                            {
                                collectingGameObject.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "jellybear_heng", false);
                            }
                            else
                            {
                                collectingGameObject.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "jellybear_shu", false);
                            }
                            Destroy(bearGo);
                            StartCoroutine(CollectBearCoroutine(collectingGameObject, jellyPos, TargetType.Bear, true, gameTarget));
                        }
                    }
                }
            }
            else if (targets[i].type == TargetType.Jelly && jelly != null && jelly.type == JellyType.Jelly1)
            {
                if (targets[i].amount > 0)
                {
                    targets[i].amount--;
                    targetUI.UpdateTargetAmount();
                }
            }
        }
    }

    /// <summary>
    /// Removes collectables that have reached an exit and matches them to Cat goals of the same
    /// colour. Returns false when there is no LevelLoader, no Cat goal, or nothing was collected.
    /// Returns true once at least one item was destroyed; each collected item starts a flight
    /// toward its goal.
    /// </summary>
    bool CollectCollectable()
    {
        bool hasCatTarget = false;
        List<GameTarget> catTargets = null;
        List<Item> boardItems = GetListItem();
        if (LevelLoader.Instance == null) {
            return false;
        }
        foreach (GameTarget gameTarget in LevelLoader.Instance.gameTargetData)
        {
            if (gameTarget.type == TargetType.Cat)
            {
                if (!hasCatTarget)
                {
                    hasCatTarget = true;
                }
                // catTargets is allocated only when a Cat goal is seen, so it is non-null whenever
                // hasCatTarget is true.
                if (catTargets == null)
                {
                    catTargets = new List<GameTarget>();
                }
                catTargets.Add(gameTarget);
            }
        }

        if (!hasCatTarget)
        {
            return false;
        }

        bool isDestoryedCollectable = false;
        int catColor = -1;
        Vector3 catPosition = Vector3.zero;
        GameTarget wantedCatTarget = null;

        //need a list to destory 因为碗有多个菜 但是要求是一定要收集进碗里的
        List<Item> collectDestoryedList = new List<Item>();
        //菜->碗
        Dictionary<Item, GameTarget> item2TargetList = new Dictionary<Item, GameTarget>();

        LevelLoader levelLoader = global::LevelLoader.Instance;

        bool isExitNode = false;

        for (int i = 0; i < boardItems.Count; i++)
        {
            Item item = boardItems[i];
            // Only settled collectables count; one that is dropping or swapping is left for a
            // later call.
            if (item != null && boardItems[i].IsCollectable() && !item.dropping && !item.swapping)
            {
                isExitNode = false;
                //判断碗的位置 和出口

                if (levelLoader.mapExitData == null || levelLoader.mapExitData.Count <= 0)
                {
                    if (item.node.i == (levelLoader.row - 1))
                    {
                        isExitNode = true;
                    }
                }
                else if (levelLoader.mapExitData.Contains(new Vector2(item.node.i, item.node.j)))
                {
                    isExitNode = true;
                }

                if (!isExitNode)
                {
                    continue;
                }


                foreach (GameTarget catGameTarget in catTargets)
                {
                    // For each Cat goal of the item's colour, the item is recorded against that
                    // goal and destroyed; items still destroying are passed over.
                    if (item.color == catGameTarget.color && !item.destroying)
                    {
                        catColor = item.color;
                        wantedCatTarget = catGameTarget;
                        catPosition = item.transform.position;
                        isDestoryedCollectable = true;
                        collectDestoryedList.Add(item);

                        item2TargetList.Add(item, catGameTarget);

                        item.Destroy(true, true);
                    }
                }
            }
        }

        // FindMatches runs once, after all removals and before the flight sprites are made.
        FindMatches();

        if (isDestoryedCollectable)
        {
            foreach (Item collectedItem in collectDestoryedList)
            {
                AudioManager.Instance.PlaySound("Sound/sound_clear_collectable");
                GameObject imgAnimationGo = ResourceManager.CreateSprite("Textures/symbol/f1" + (collectedItem.color + 1), transform, 11, "UI");
                imgAnimationGo.layer = LayerMask.NameToLayer("UI");
                imgAnimationGo.transform.position = collectedItem.transform.position;
                GameObject boomEffect = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_collect", collectedItem.transform.position, null, -1f);

                // The goal is lowered here, before the flight starts, and only while it is above
                // zero. When the level becomes complete, matchCount is reset and FindMatches
                // starts repeating every 0.5 s.
                if (item2TargetList[collectedItem].amount > 0)
                {
                    if (imgAnimationGo != null)
                    {
                        item2TargetList[collectedItem].amount--;
                        if (IsLevelComplete() && IsLevelComplete())
                        {
                            matchCount = 0;
                            InvokeRepeating("FindMatches", 0, 0.5f);
                        }
                    }
                }
                StartCoroutine(CollectItemCoroutine(imgAnimationGo, collectedItem, TargetType.Cat, true, item2TargetList[collectedItem]));
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Matches a destroyed item against every goal in order, and a later matching goal overrides an
    /// earlier one. A flight sprite is made only for goal types with a visual, and only while that
    /// goal's amount is above zero; the goal is then lowered at once and the sprite flies. Any
    /// other match lowers the goal immediately and refreshes the UI.
    /// </summary>
    public void CollectItem(Item item)
    {
        GameObject go = null;
        List<GameTarget> targets = LevelLoader.Instance.gameTargetData;

        GameTarget gameTarget = null;
        bool shouldCollect = false;
        TargetType type = TargetType.None;

        for (int i = 0; i < targets.Count; i++)
        {
            GameObject previousGo = go;
            GameTarget previousTarget = gameTarget;
            switch (targets[i].type)
            {
                case TargetType.None:
                    break;
                case TargetType.Cookie:
                    // Cookie goals accept plain cookies, row, column and bomb breakers, eggs and
                    // time bombs, but only of the goal's colour. For example, a colour 3 item
                    // against a colour 3 goal with amount 2 gets sprite f2 and leaves the goal at
                    // 1.
                    if (item.IsCookie() || item.IsRomBreaker(item.type) || item.IsColumnBreaker(item.type) || item.IsBombBreaker() || item.IsEgg() || item.IsTimebomb())
                    {
                        if (item.color == targets[i].color)
                        {
                            gameTarget = targets[i];
                            type = TargetType.Cookie;
                            if (gameTarget.amount > 0)
                            {
                                go = ResourceManager.CreateSprite("Textures/symbol/f" + (item.color - 1), transform, 11);
                            }
                            shouldCollect = true;
                        }
                    }
                    break;
                case TargetType.Stone:
                    // Stone, hard stone, chocolate and coconut goals count only the last layer
                    // (Stone1Layer, layerNumber 0, layerNumber 1 and Coconut1Layer respectively)
                    // and get no flight sprite.
                    if (item.IsStone())
                    {
                        if (item.type == ItemType.Stone1Layer)
                        {
                            gameTarget = targets[i];
                            type = TargetType.Stone;
                            shouldCollect = true;
                        }
                    }
                    break;
                case TargetType.HardStone:
                    if (item.type == ItemType.HardStone)
                    {
                        if (item.layerNumber == 0)
                        {
                            gameTarget = targets[i];
                            type = TargetType.HardStone;
                            shouldCollect = true;
                        }
                    }
                    break;
                case TargetType.MoveStaticStone:
                    if (item.IsMoveStaticStone())
                    {
                        if (item.type == ItemType.MoveStaticStone1)
                        {
                            gameTarget = targets[i];
                            type = TargetType.MoveStaticStone;
                            if (gameTarget.amount > 0)
                            {
                                go = ResourceManager.CreateSprite("Prefabs/Items/move_static_stone_target_sprite", transform, 11);
                            }
                            shouldCollect = true;
                        }
                    }
                    break;
                case TargetType.Chocolate:
                    if (item.IsChocolate())
                    {
                        if (item.layerNumber == 1)
                        {
                            gameTarget = targets[i];
                            type = TargetType.Chocolate;
                            shouldCollect = true;
                        }
                    }
                    break;
                case TargetType.Coconut:
                    if (item.IsCoconut())
                    {
                        if (item.type == ItemType.Coconut1Layer)
                        {
                            gameTarget = targets[i];
                            type = TargetType.Coconut;
                            shouldCollect = true;
                        }
                    }
                    break;
                case TargetType.Firefly:
                    if (item.IsFireflyBox())
                    {
                        gameTarget = targets[i];
                        type = TargetType.Firefly;
                        if (gameTarget.amount > 0)
                        {
                            go = Instantiate(Resources.Load("Prefabs/Anim/target_firefly_0")) as GameObject;
                        }
                        shouldCollect = true;
                    }
                    break;
                case TargetType.Bomb:
                    if (item.IsBombBreaker())
                    {
                        gameTarget = targets[i];
                        type = TargetType.Bomb;
                        if (gameTarget.amount > 0)
                        {
                            go = ResourceManager.CreateSprite("Textures/symbol/target_bomb", transform, 11);
                        }
                        shouldCollect = true;
                    }
                    break;
                case TargetType.Line:
                    if (item.IsColOrRowBreaker())
                    {
                        gameTarget = targets[i];
                        type = TargetType.Line;
                        if (gameTarget.amount > 0)
                        {
                            go = ResourceManager.CreateSprite("Prefabs/Target/target_Line", transform, 11);
                        }
                        shouldCollect = true;
                    }
                    break;
                case TargetType.Same:
                    if (item.IsRainbowBreaker())
                    {
                        gameTarget = targets[i];
                        type = TargetType.Same;
                        if (gameTarget.amount > 0)
                        {
                            go = ResourceManager.CreateSprite("Prefabs/Target/target_same", transform, 11);
                        }
                        shouldCollect = true;
                    }
                    break;
                default:
                    break;
            }
            // A later goal takes the item over, so the sprite made for the earlier one goes.
            if (previousGo != null && gameTarget != previousTarget)
            {
                Destroy(previousGo);
                // If the later goal made no sprite, go still points at the destroyed one and is
                // cleared; a fresh sprite from the later goal is kept.
                go = go == previousGo ? null : go;
            }
        }

        if (go != null)
        {
            go.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
            // With a sprite, the amount is lowered now rather than when the sprite arrives.
            if (gameTarget.amount > 0)
            {

                gameTarget.amount--;
            }
            StartCoroutine(CollectItemCoroutine(go, item, type, shouldCollect, gameTarget));
        }
        else if (shouldCollect)
        {
            // A match without a sprite, either because the goal has no visual or because its
            // amount is already zero, is counted immediately; an amount of zero stays at zero.
            if (gameTarget.amount > 0)
            {
                gameTarget.amount--;
            }
            targetUI.UpdateTargetAmount();
        }
    }

    /// <summary>
    /// Counts an Oil1 oil against every Oil goal. Each such goal lowers its amount while above zero
    /// and refreshes the UI. Once the level is complete, matchCount is reset and FindMatches starts
    /// repeating every 0.5 s after a 0.5 s delay. A null oil or any other oil type only refreshes
    /// the UI.
    /// </summary>
    public void CollectOil(Oil oil)
    {
        List<GameTarget> targets = LevelLoader.Instance.gameTargetData;
        GameTarget gameTarget = null;
        for (int i = 0; i < targets.Count; i++)
        {
            bool shouldCollect = false;
            switch (targets[i].type)
            {
                case TargetType.Oil:
                    if (oil != null && oil.type == OilType.Oil1)
                    {
                        gameTarget = targets[i];
                        shouldCollect = true;
                    }
                    break;
                default:
                    break;
            }
            if (shouldCollect)
            {
                GameObject go = ResourceManager.CreateSprite("Textures/symbol/oil1", transform, 11, "UI");
                go.layer = LayerMask.NameToLayer("UI");
                Vector3 startPos = oil.transform.position;
                Vector3 targetPos = targetUI.GetTargetPosition(TargetType.Oil);

                if (gameTarget.amount > 0)
                {
                    gameTarget.amount--;
                }
                targetUI.UpdateTargetAmount();
                if (IsLevelComplete() && IsLevelComplete())
                {
                    matchCount = 0;
                    InvokeRepeating("FindMatches", 0.5f, 0.5f);
                }
                Destroy(go.gameObject);
            }
        }
        targetUI.UpdateTargetAmount();
    }

    /// <summary>
    /// Only a non-null Lock1 lock counts. It lowers each Lock goal whose amount is above zero by
    /// one and refreshes the UI for each such goal.
    /// </summary>
    public void CollectLock(Lock lockScript)
    {
        if (lockScript != null && lockScript.type == LockType.Lock1)
        {
        }
        else
        {
            return;
        }
        List<GameTarget> targets = LevelLoader.Instance.gameTargetData;
        for (int i = 0; i < targets.Count; i++)
        {
            switch (targets[i].type)
            {
                case TargetType.Lock:
                    if (targets[i].amount > 0)
                    {
                        targets[i].amount--;
                        targetUI.UpdateTargetAmount();
                    }
                    break;
                default: break;
            }
        }
    }

    #endregion

}
