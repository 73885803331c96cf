/*
 * Runs three board actions: a rainbow item that clears same-coloured items, the move-hint system,
 * and a three-wide cross blast. The two rainbow coroutines follow one sequence. Each marks the
 * rainbow, gathers targets into the shared changeItemsList and flies a trail to each target at a
 * fixed interval. After a wait it destroys every target in one frame, then the partner item and
 * the rainbow, waits again and calls FindMatches. Both use dictEffectItem to pass hit effects
 * between the fly and destroy phases, and inRainbowDestroy marks the whole run. Hints go through
 * CheckHint, which waits for swaps and regeneration to settle, tries three finders in priority
 * order and starts NoMatchesRegenerateCoroutine when none succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class Board : MonoBehaviour
{
    #region 彩球
    /// <summary>
    /// Handles a rainbow used without a partner: the colour comes from a randomly picked cookie.
    /// The rainbowDestroying flag turns a second start on the same item into a no-op. Each early
    /// exit below clears inRainbowDestroy itself.
    /// </summary>
    IEnumerator RainbowWithNothingCoroutine(Item rainbow)
    {
        if (rainbow.rainbowDestroying) yield break;
        rainbow.rainbowDestroying = true;
        inRainbowDestroy = true;

        // Cleared first because the fly loop adds one entry per target and the destroy loop reads
        // them back.
        dictEffectItem.Clear();

        GameObject goRainbowSprite = rainbow.ChildSpriteGameObject;
        // Sorting order 99 on the UI layer makes the rainbow's sprite render on top while the
        // effect plays.
        rainbow.SetChildSpriteSortingOrder(99);
        rainbow.SetChildSpriteLayer("UI");

        //move up
        float yOffset = rainbow.transform.position.y + 0.5f;
        // The tween only moves the rainbow on later frames, so rainbowPosition read next is the
        // spot before the rise.
        rainbow.transform.DOMoveY(yOffset, rainbowMoveUpTime).SetEase(Ease.OutQuad);
        Vector3 rainbowPosition = rainbow.transform.position;

        //fashe
        GameObject effectFashe = ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_same_fashe", Vector3.zero, goRainbowSprite.transform);

        bool footclothSpread = false;

        // Candidates are nodes that can hold an item and currently hold a cookie. The chosen one
        // supplies the colour and becomes the partner.
        List<Node> swapableItems = nodes.FindAll(a => a != null && a.CanStoreItem() && a.item != null && a.item.IsCookie());

        // No cookie on the board: the rainbow blasts on its own, FindMatches runs and the method
        // ends.
        if (Util.IsNullOrEmpty(swapableItems))
        {
            if (rainbow != null)
            {
                UnityEngine.Object.Destroy(effectFashe);
                GameObject effectFlyend = ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_same_fly_end", rainbow.transform.position);

                effectFlyend.transform.position = rainbow.transform.position;
                rainbow.Destroy(true, true);

                rainbowPosition = rainbow.transform.position;
            }
            AudioManager.Instance.PlaySound("Sound/sound_tool_same_blast_2");
            ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_rainbow_blast", rainbowPosition);
            FindMatches();
            inRainbowDestroy = false;
            yield break;
        }

        // Random.Range with int bounds excludes the upper bound, so with 4 candidates the index is
        // 0 to 3.
        Item swapItem = swapableItems[UnityEngine.Random.Range(0, swapableItems.Count)].item;

        int color = swapItem.color;

        // If either the cookie or the rainbow stands on footcloth, each target's node gets
        // FootclothSpread when its trail lands.
        if (swapItem.node.footcloth != null || rainbow.node.footcloth != null)
        {
            footclothSpread = true;
        }

        // The branch depends on the partner's kind. Here the partner is always a cookie, so the
        // first branch runs for every node. It collects items of the colour that are not
        // destroying and are cookies, breakers, time bombs, eggs or butterflies, and marks each
        // one destroyingRainbow.
        foreach (Node node in nodes)
            if (swapItem.IsCookie() || swapItem.IsBreaker() || swapItem.IsRainbowBreaker() || swapItem.IsEgg() || swapItem.IsButterfly() || swapItem.IsTimebomb())
            {
                if (node != null && node.item != null)
                {
                    if (node.item.destroying == false && node.item.color == color)
                    {
                        if (node.item.IsCookie() || node.item.IsBreaker() || node.item.IsTimebomb() || node.item.IsEgg() || node.item.IsButterfly())
                        {
                            node.item.destroyingRainbow = true;
                            changeItemsList.Add(node.item);
                        }
                    }
                }
            }
            else if (swapItem.IsCoconut())
            {
                if (node != null && node.item != null)
                {
                    if (node.item.destroying == false && node.item.IsCoconut() && node.item.color == color)
                    {
                        node.item.destroyingRainbow = true;
                        changeItemsList.Add(node.item);
                    }
                }
            }
            else if (swapItem.IsTimebomb())
            {
                if (node != null && node.item != null)
                {
                    if (node.item.destroying == false && node.item.color == color)
                    {
                        if (node.item.IsCookie() || node.item.IsBreaker() || node.item.IsTimebomb())
                        {
                            node.item.destroyingRainbow = true;
                            changeItemsList.Add(node.item);
                        }
                    }
                }
            }

        // No item qualified: the rainbow and the chosen cookie are both destroyed at once, without
        // any trails.
        if (Util.IsNullOrEmpty(changeItemsList))
        {
            if (rainbow != null)
            {
                UnityEngine.Object.Destroy(effectFashe);
                GameObject effectFlyend = ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_same_fly_end", rainbow.transform.position);
                effectFlyend.transform.position = rainbow.transform.position;
                rainbow.Destroy(true, true);

                rainbowPosition = rainbow.transform.position;
            }
            AudioManager.Instance.PlaySound("Sound/sound_tool_same_blast_2");
            ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_rainbow_blast", rainbowPosition);
            if (swapItem != null)
            {
                swapItem.Destroy(false);
            }
            FindMatches();
            inRainbowDestroy = false;
            yield break;
        }

        // changeTypeList is a working copy that the fly loop consumes. changeItemsList stays whole
        // for the destroy loop.
        List<Item> changeTypeList = new List<Item>();
        List<Transform> flyTrailItems = new List<Transform>();
        for (int i = 0; i < changeItemsList.Count; i++)
        {
            changeTypeList.Add(changeItemsList[i]);
        }

        int counter = 0;
        float timer = 0.0f;
        // A trail travels 25 units per second, so a target 5 units away is reached in 0.2 s.
        float flySpeed = 25;
        float timeInterval = 0.08f;

        // A launch iteration yields twice and any other iteration yields once. At 60 fps (about
        // 0.0167 s a frame), the timer passes 0.08 on the 5th iteration, so launches come about 6
        // frames apart.
        while (changeTypeList.Count > 0)
        {
            timer += Time.deltaTime;
            if (timer > timeInterval)
            {
                timer = 0;
                // Targets launch in random order. Removing the picked item gives each target
                // exactly one trail.
                Item item = changeTypeList[UnityEngine.Random.Range(0, changeTypeList.Count)];
                changeTypeList.Remove(item);
                if (item != null)
                {
                    Node node = item.node;
                    GameObject hitEffect = null;
                    // The stored value is null, because hitEffect is only assigned when the trail
                    // lands. The real effect reaches the destroy loop through
                    // item.rainbowHitEffect.
                    if (dictEffectItem.ContainsKey(item))
                    {
                        dictEffectItem.Remove(item);
                    }
                    dictEffectItem.Add(item, hitEffect);
                    if (rainbow != null)
                    {
                        // Re-reading the live position makes each trail start from the rising
                        // rainbow.
                        rainbowPosition = rainbow.transform.position;
                    }
                    GameObject flyTrail = ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_same_fly1", rainbowPosition);
                    // The count is taken before this trail is added, so the sound plays on the
                    // 1st, 3rd, 5th trail and so on.
                    if (flyTrailItems.Count % 2 == 0)
                        AudioManager.Instance.PlaySound("Sound/sound_rainbow_fly");
                    flyTrailItems.Add(flyTrail.transform);
                    float distance = Vector3.Distance(flyTrail.transform.position, item.transform.position);
                    float time = distance / flySpeed;
                    Vector3 direciton = (item.transform.position - flyTrail.transform.position);
                    direciton = direciton.normalized;

                    // InQuart easing starts slowly and speeds up toward the target. The callback
                    // parents the hit effect to the item so it follows the item.
                    flyTrail.transform.DOMove(item.transform.position, time).SetEase(Ease.InQuart).OnComplete(() => {
                        hitEffect = ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_same_shouji_normal", item.transform.position);
                        hitEffect.transform.position = item.transform.position;
                        hitEffect.transform.SetParent(item.transform);
                        if (item != null)
                        {
                            item.rainbowHitEffect = hitEffect;
                        }
                        // The trail object is destroyed 2 s after landing.
                        UnityEngine.Object.Destroy(flyTrail, 2);
                        if (node != null)
                        if (footclothSpread)
                        {
                            node.FootclothSpread();
                        }
                    });
                }

                yield return null;
            }
            yield return null;
            counter++;
        }

        // At this point every trail has been launched but not necessarily landed. The destroy
        // phase waits rainbowDestroyDelay first.
        yield return Yielders.GetWaitForSeconds(rainbowDestroyDelay);

        // This loop never yields, so all targets are destroyed in the same frame, in random order.
        while (changeItemsList.Count > 0)
        {
            Item item = changeItemsList[UnityEngine.Random.Range(0, changeItemsList.Count)];
            GameObject hitEffect = null;
            if (dictEffectItem.ContainsKey(item))
            {
                dictEffectItem.TryGetValue(item, out hitEffect);
            }
            if (hitEffect != null)
            {
                // Turning looping off lets each particle system finish instead of repeating.
                // Moving the effect under the board means it is no longer a child of the item when
                // the item is destroyed.
                ParticleSystem[] particles = hitEffect.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem particle in particles)
                {
                    ParticleSystem.MainModule mainModule = particle.main;
                    mainModule.loop = false;
                }
            }
            if (hitEffect != null)
            {
                hitEffect.transform.SetParent(this.transform);
            }
            if (dictEffectItem.ContainsKey(item))
            {
                dictEffectItem.Remove(item);
            }
            item.Destroy(item, true);
            if (item.node != null)
            {
                item.node.Blur();
            }
            // The hit effect recorded by the landing callback is removed outright.
            if (item.rainbowHitEffect != null)
            {
                GameObject.Destroy(item.rainbowHitEffect);
            }

            // Removing last keeps the random pick within the list. The loop ends with the shared
            // list empty, ready for the next run.
            changeItemsList.Remove(item);

        }

        // The partner cookie goes only after every target is gone.
        if (swapItem != null)
        {
            swapItem.Destroy(false);
        }

        if (rainbow != null)
        {
            UnityEngine.Object.Destroy(effectFashe);
            GameObject effectFlyend = ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_same_fly_end", rainbow.transform.position);
            effectFlyend.transform.position = rainbow.transform.position;
            rainbow.Destroy(true, true);

            rainbowPosition = rainbow.transform.position;
        }
        AudioManager.Instance.PlaySound("Sound/sound_tool_same_blast_2");
        ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_rainbow_blast", rainbowPosition);

        // FindMatches runs rainbowDestroyDelay2 after the blast, and inRainbowDestroy is cleared
        // only after that.
        yield return Yielders.GetWaitForSeconds(rainbowDestroyDelay2);
        FindMatches();

        inRainbowDestroy = false;
    }
    /// <summary>
    /// Entry point for a rainbow swapped with swapItem, using the colour the caller passes. The
    /// guard avoids starting a second coroutine for a rainbow already running.
    /// </summary>
    public void RainbowDestroy(Item rainbow, int color, Item swapItem = null)
    {
        if (rainbow.rainbowDestroying)
            return;

        StartCoroutine(RainbowDestroyCoroutine(rainbow, color, swapItem));
    }

    /// <summary>
    /// Same sequence as RainbowWithNothingCoroutine, but the colour is given by the caller.
    /// swapItem has to be set, because its node is read before any null check.
    /// </summary>
    IEnumerator RainbowDestroyCoroutine(Item rainbow, int color, Item swapItem = null)
    {
        if (rainbow.rainbowDestroying)
            yield break;

        rainbow.rainbowDestroying = true;
        inRainbowDestroy = true;

        dictEffectItem.Clear();

        GameObject goRainbowSprite = rainbow.ChildSpriteGameObject;
        // Leaving here clears rainbowDestroying and inRainbowDestroy again.
        if (goRainbowSprite == null)
        {
            rainbow.rainbowDestroying = false;
            inRainbowDestroy = false;
            yield break;
        }
        rainbow.SetChildSpriteLayer("UI");
        rainbow.SetChildSpriteSortingOrder(99);

        //move up
        float yOffset = rainbow.transform.position.y + 0.5f;
        rainbow.transform.DOMoveY(yOffset, rainbowMoveUpTime).SetEase(Ease.OutQuad);
        Vector3 rainbowPosition = rainbow.transform.position;

        //fashe
        GameObject effectFashe = ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_same_fashe", Vector3.zero, goRainbowSprite.transform);

        bool footclothSpread = false;

        if (swapItem.node.footcloth != null || rainbow.node.footcloth != null)
        {
            footclothSpread = true;
        }

        // The partner's kind picks the targets. A cookie, breaker, rainbow breaker, egg, butterfly
        // or time bomb partner pulls in those five kinds of the colour. A coconut partner pulls in
        // only coconuts of the colour. Any other kind collects nothing.
        foreach (Node node in nodes)
            if (swapItem.IsCookie() || swapItem.IsBreaker() || swapItem.IsRainbowBreaker() || swapItem.IsEgg() || swapItem.IsButterfly() || swapItem.IsTimebomb())
            {
                if (node != null && node.item != null)
                {
                    if (node.item.destroying == false && node.item.color == color)
                    {
                        if (node.item.IsCookie() || node.item.IsBreaker() || node.item.IsTimebomb() || node.item.IsEgg() || node.item.IsButterfly())
                        {
                            node.item.destroyingRainbow = true;
                            changeItemsList.Add(node.item);
                        }
                    }
                }
            }
            else if (swapItem.IsCoconut())
            {
                if (node != null && node.item != null)
                {
                    if (node.item.destroying == false && node.item.IsCoconut() && node.item.color == color)
                    {
                        node.item.destroyingRainbow = true;
                        changeItemsList.Add(node.item);
                    }
                }
            }
            else if (swapItem.IsTimebomb())
            {
                if (node != null && node.item != null)
                {
                    if (node.item.destroying == false && node.item.color == color)
                    {
                        if (node.item.IsCookie() || node.item.IsBreaker() || node.item.IsTimebomb())
                        {
                            node.item.destroyingRainbow = true;
                            changeItemsList.Add(node.item);
                        }
                    }
                }
            }

        GameObject effectFlyend = null;
        // No target: the effects, the rainbow and the partner are all destroyed at once, and
        // FindMatches runs.
        if (Util.IsNullOrEmpty(changeItemsList))
        {
            UnityEngine.Object.Destroy(effectFashe);
            effectFlyend = ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_same_fly_end", rainbow.transform.position);
            effectFlyend.transform.position = rainbow.transform.position;

            if (rainbow != null)
            {
                rainbow.Destroy(true, true);

                rainbowPosition = rainbow.transform.position;
            }
            AudioManager.Instance.PlaySound("Sound/sound_tool_same_blast_2");
            ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_rainbow_blast", rainbowPosition);
            if (swapItem != null)
            {
                swapItem.Destroy(false);
            }
            FindMatches();
            inRainbowDestroy = false;
            yield break;
        }

        List<Item> changeTypeList = new List<Item>();
        List<Transform> flyTrailItems = new List<Transform>();
        for (int i = 0; i < changeItemsList.Count; i++)
        {
            changeTypeList.Add(changeItemsList[i]);
        }

        int counter = 0;
        float timer = 0.0f;
        float flySpeed = 25;
        float timeInterval = 0.08f;
        while (changeTypeList.Count > 0)
        {
            timer += Time.deltaTime;
            if (timer > timeInterval)
            {
                timer = 0;
                Item item = changeTypeList[UnityEngine.Random.Range(0, changeTypeList.Count)];
                changeTypeList.Remove(item);
                if (item != null)
                {
                    Node node = item.node;
                    // Trails start from the rainbow's live position, which follows the move-up
                    // tween.
                    GameObject flyTrail = ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_same_fly1", rainbow.transform.position);
                    if (flyTrailItems.Count % 2 == 0)
                        AudioManager.Instance.PlaySound("Sound/sound_rainbow_fly");
                    flyTrailItems.Add(flyTrail.transform);
                    float distance = Vector3.Distance(flyTrail.transform.position, item.transform.position);
                    float time = distance / flySpeed;
                    Vector3 direciton = (item.transform.position - flyTrail.transform.position);
                    direciton = direciton.normalized;
                    flyTrail.transform.DOMove(item.transform.position, time).SetEase(Ease.InQuart).OnComplete(() => {
                        GameObject hitEffect = ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_same_shouji_normal", item.transform.position);
                        // Unlike the partner-less version, the dictionary gets the real hit effect
                        // here. An item whose trail has not landed by the destroy phase has no
                        // entry.
                        dictEffectItem.Add(item,hitEffect);
                        hitEffect.transform.position = item.transform.position;
                        hitEffect.transform.SetParent(item.transform);
                        UnityEngine.Object.Destroy(flyTrail, 2);
                        if (node != null)
                        {
                            if (footclothSpread)
                            {
                                node.FootclothSpread();
                            }
                        }

                    });
                }


                yield return null;
            }
            yield return null;
            counter++;
        }


        yield return Yielders.GetWaitForSeconds(rainbowDestroyDelay);


        // Targets are picked at random within one frame. Each one has looping stopped on its hit
        // effect, which stays parented to the item, then loses its entry, is destroyed and has its
        // node blurred.
        while (changeItemsList.Count > 0)
        {
            Item item = changeItemsList[UnityEngine.Random.Range(0, changeItemsList.Count)];
            GameObject hitEffect = null;
            if (dictEffectItem.ContainsKey(item))
            {
                dictEffectItem.TryGetValue(item, out hitEffect);
            }
            if (hitEffect != null)
            {
                ParticleSystem[] particles = hitEffect.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem particle in particles)
                {
                    ParticleSystem.MainModule mainModule = particle.main;
                    mainModule.loop = false;
                }
            }

            changeItemsList.Remove(item);

            dictEffectItem.Remove(item);
            item.Destroy(item, true);
            if (item.node != null)
            {
                item.node.Blur(); 
            }
        }

        if (swapItem != null)
        {
            swapItem.Destroy(false);
        }

        // The ending always runs once the targets are gone: partner, launch effect, rainbow, blast
        // sound and effect.
        UnityEngine.Object.Destroy(effectFashe);
        effectFlyend = ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_same_fly_end", rainbow.transform.position);
        effectFlyend.transform.position = rainbow.transform.position;
        if (rainbow != null)
        {
            rainbow.Destroy(true, true);
            rainbowPosition = rainbow.transform.position;
        }
        AudioManager.Instance.PlaySound("Sound/sound_tool_same_blast_2");
        ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_rainbow_blast", rainbowPosition);



        // FindMatches is delayed by rainbowDestroyDelay2 so the blast plays first, and
        // inRainbowDestroy clears last.
        yield return Yielders.GetWaitForSeconds(rainbowDestroyDelay2);

        FindMatches();

        inRainbowDestroy = false;
    }

    #endregion


    #region Hint

    /// <summary>
    /// Checks only the walls between two nodes taken as neighbours; it does not check that they
    /// touch. A larger i lies lower, since node1.i &lt; node2.i reads node1's bottom wall. Example:
    /// node1 at (2,3) and node2 at (2,4) share i with node2 to the right, so node1.rightBar or
    /// node2.leftBar blocks the swap. Equal j falls into the left-wall case.
    /// </summary>
    public bool CanSwap(Item item1, Item item2)
    {
        //检查两个物品是否可以交换，如果中间有墙壁则无法交换
        Node node1 = item1.node;
        Node node2 = item2.node;
        if (node1.i == node2.i)
        {
            if (node1.j < node2.j)
            {
                if (node1.rightBar || node2.leftBar)
                    return false;
            }
            else
            {
                if (node1.leftBar || node2.rightBar)
                    return false;
            }
        }
        else if (node1.i < node2.i)
        {
            if (node1.bottomBar || node2.topBar)
                return false;
        }
        else
        {
            if (node1.topBar || node2.bottomBar)
                return false;
        }
        return true;
    }
    /// <summary>
    /// Linear scan over all nodes. It returns a new list, which is empty when no item has type t.
    /// </summary>
    public List<Item> GetItems(ItemType t)
    {
        List<Item> items = new List<Item>();
        for (int i = 0; i < nodes.Count; i++)
        {
            Node node = nodes[i];
            if (node == null || node.item == null)
                continue;
            if (node.item.type != t)
                continue;
            items.Add(node.item);
        }
        return items;
    }

    /// <summary>
    /// Play hint animation on items that can swap and produce match
    /// 播放提示动画 在物品上
    /// </summary>
    public void PlayHintAnim()
    {
        // While a hint is active, each call replays the shake on the items already stored.
        if (playingHintAnim)
        {
            if (hintItems != null && hintItems.Count > 0)
                for (int i = 0; i < hintItems.Count; i++)
                {
                    if (hintItems[i] == null)
                        continue;
                    Animator animator = null;
                    // The Animator is added on first use with the controller loaded from
                    // Resources, and it is also stored in m_Animator.
                    if (hintItems[i].GetComponent<Animator>() == null)
                    {
                        animator = hintItems[i].gameObject.AddComponent<Animator>();
                        animator.runtimeAnimatorController = Resources.Load("Animations/col0", typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
                        hintItems[i].m_Animator = animator;
                    }
                    if (hintItems[i].GetComponent<Animator>() != null)
                    {
                        animator = hintItems[i].GetComponent<Animator>();
                    }
                    if (animator == null)
                        continue;
                    animator.StopPlayback();
                    // A cross-fade of length 0 switches to HintShake at once, restarting the
                    // shake.
                    animator.CrossFade(@"HintShake", 0);
                }
            return;
        }

        // No hint is active, so one is searched for. The finders run in order and the first
        // success sets playingHintAnim. This call itself plays no animation.
        hintItems.Clear();

        if (GetHintByRainbow())
        {
            playingHintAnim = true;
            return;
        }

        if (GetHintByColRowBomb())
        {
            playingHintAnim = true;
            return;
        }

        if (GetHintByColor())
        {
            playingHintAnim = true;
            return;
        }
    }

    /// <summary>
    /// Stop hint animation on items that can swap and produce match
    /// 关闭提示动画 在物品上
    /// </summary>
    public void StopHintAnim()
    {
        // Only stops the animators. hintItems and playingHintAnim stay as they are, so the next
        // PlayHintAnim replays the same hint.
        if (hintItems != null && hintItems.Count > 0)
            for (int i = 0; i < hintItems.Count; i++)
            {
                if (hintItems[i] == null)
                    continue;
                Animator animator = null;
                if (hintItems[i].GetComponent<Animator>() != null)
                {
                    animator = hintItems[i].GetComponent<Animator>();
                }
                if (animator == null)
                    continue;
                animator.StopPlayback();
            }
    }

    /// <summary>
    /// 放弃当前匹配方案，重新匹配
    /// </summary>
    public void Hint()
    {
        // Every call starts a CheckHint, and the counter inside lets only one run at a time.
        StartCoroutine(CheckHint());
    }
    IEnumerator CheckHint()
    {
        // hintCall counts running checks. A second caller sees 2, undoes its increment and quits.
        hintCall++;
        if (hintCall > 1)
        {
            hintCall--;
            yield break;
        }
        // Waits hintDelay, then keeps waiting in hintDelay steps while swapLock is set, then 0.2 s
        // more.
        yield return Yielders.GetWaitForSeconds(hintDelay);
        while (this.swapLock)
        {
            yield return Yielders.GetWaitForSeconds(hintDelay);
        }
        yield return Yielders.GetWaitForSeconds(0.2f);

        // Polls once a second until the board is no longer regenerating.
        while (state == GameState.NoMatchesRegenerate)
        {
            yield return Yielders.GetWaitForSeconds(1.0f);
        }

        // Rainbow hints win over column/row bomb hints, which win over plain colour hints.
        if (GetHintByRainbow())
        {
            hintCall--;
            yield break;
        }

        if (GetHintByColRowBomb())
        {
            hintCall--;
            yield break;
        }

        if (GetHintByColor())
        {
            hintCall--;
            yield break;
        }

        // Every early exit releases hintCall too, so later Hint calls are not stopped at the
        // guard above.
        if (state != GameState.WaitForInput)
        {
            hintCall--;
            yield break;
        }

        // Node is a Unity component, so Find's result is tested with Unity's object truth check.
        // Any item still dropping or destroying postpones regeneration to a later check.
        if (nodes.Find(a => a != null && a.item != null && (a.item.dropping || a.item.destroying)))
        {
            Debug.Log("Can't Regenerate Because There some item dropping");
            hintCall--;
            yield break;
        }

        // Reached only when no finder found a move and the board is idle waiting for input.
        StartCoroutine(NoMatchesRegenerateCoroutine());
        hintCall--;
    }

    /// <summary>
    /// Adds the node's item to hintItems if it has the colour and is matchable, and also movable
    /// when needMove is true. A null node or item is ignored, and duplicates are not filtered.
    /// </summary>
    void CheckHintNode(Node node, int color, bool needMove = false)
    {
        if (node != null && node.item != null && node.item.color == color)
        {
            if (needMove)
            {
                if (node.item.Movable() && node.item.Matchable())
                    hintItems.Add(node.item);
            }
            else
            {
                if (node.item.Matchable())
                    hintItems.Add(node.item);
            }
        }
    }
    #endregion

    /// <summary>
    /// Starts the cross blast as a coroutine, so the caller does not wait for it.
    /// </summary>
    public void BigCrossDestroy(Item item)
    {
        StartCoroutine(BigCrossDestroyCoroutine(item));
    }

    /// <summary>
    /// The blast clears three columns and three rows centred on the item's node: first the vertical
    /// half, then after 0.7 s the horizontal half.
    /// </summary>
    IEnumerator BigCrossDestroyCoroutine(Item item)
    {

        Node node = item.node;
        bool footclothSpread = false;
        // footcloth is tested as a Unity object, so it counts only when present.
        if (node != null && node.footcloth)
        {
            footclothSpread = true;
        }
        ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_xiaochu_hengshuxiao_top", node.transform.position, null, -2f);
        yield return Yielders.GetWaitForSeconds(fxWaitTime_effect_xiaochu_hengshuxiao_top);

        // Offsets -1, 0 and 1 on j cover the three columns through the node. For example, a node
        // at (4,3) hits (4,2), (4,3) and (4,4).
        for (int i = -1; i < 2; i++)
        {
            int x = node.i;
            int y = node.j + i;
            Node lineNode = GetNode(node.i, node.j + i);
            if (lineNode != null)
            {
                ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_shuxiao_jianhua1", lineNode.WorldPosition(), null, -2f);
                if (lineNode.item != null)
                    lineNode.item.Destroy(false, true);
            }
            else
            {
                // Where GetNode finds nothing, the effect is placed at the computed grid position,
                // so each of the three spots still gets one.
                ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_shuxiao_jianhua1", NodeLocalPosition(node.i, node.j + i), null, -2f);
            }
        }

        yield return Yielders.GetWaitForSeconds(breakerDestroyBeforeTime);

        for (int i = -1; i < 2; i++)
        {
            int x = node.i;
            int y = node.j + i;
            // ColumnDestroyCoroutine receives (column, row), so columns j-1 to j+1 are swept.
            StartCoroutine(item.ColumnDestroyCoroutine(y, x));
        }

        AudioManager.Instance.PlaySound("Sound/sound_tool_bomb_line");
        yield return Yielders.GetWaitForSeconds(0.7f);

        // Offsets on i cover rows i-1 to i+1 in the node's column. The effect is raised by half a
        // node size.
        for (int i = -1; i < 2; i++)
        {
            int x = node.i + i;
            int y = node.j;
            Node lineNode = GetNode(node.i + i, node.j);
            if (lineNode != null)
            {
                ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_hengxiao_jianhua1", lineNode.WorldPosition() + Vector3.up * NodeSize() / 2.0f, null, -2f);
                if (lineNode.item != null)
                    lineNode.item.Destroy(false, true);
            }
            else
            {
                ParticleManager.Instance.SpawnParticle(@"Effects/Common/effect_hengxiao_jianhua1", NodeLocalPosition(node.i + i, node.j) + Vector3.up * NodeSize() / 2.0f, null, -2f);
            }
        }

        yield return Yielders.GetWaitForSeconds(breakerDestroyBeforeTime);

        for (int i = -1; i < 2; i++)
        {
            int x = node.i +i;
            int y = node.j;
            // RowDestroyCoroutine receives (row, column), so rows i-1 to i+1 are swept.
            StartCoroutine(item.RowDestroyCoroutine(x, y));
        }

        AudioManager.Instance.PlaySound("Sound/sound_tool_bomb_line");
        // FindMatches runs right after the row coroutines start, not after they finish.
        FindMatches();
    }
}
