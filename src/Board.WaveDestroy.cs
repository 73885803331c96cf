/*
 * Runs the board's radial clear effects and the end-of-level transitions. Each clear effect is a
 * coroutine that grows a radius every frame from a start point and destroys each item once the
 * radius passes it. While it runs, inBreakerEffect stays true, and when the ring is done
 * FindMatches runs again. The two-rainbow clear also dims a UI mask, plays timed particles, blurs
 * each node it reaches and can spread footcloth. OnLevelComplete chooses between bonus time and
 * the win screen, and OnLevelFailed shows the out-of-moves panel.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using Zios;

public partial class Board : MonoBehaviour
{
    /// <summary>
    /// Shockwave clear from an item: a ring grows from its position and destroys every item it
    /// reaches, then matches are searched again once the ring has passed.
    /// </summary>
    private IEnumerator DestroyALlItemsCoroutine(Item item)
    {
        // A short pause before the camera water-wave effect is switched on and centred on the
        // triggering item.
        yield return Yielders.GetWaitForSeconds(0.1f);
        Camera.main.transform.GetComponent<WaterWaveEffect>().enabled = true;
        Camera.main.transform.GetComponent<WaterWaveEffect>().enableEffect = true;
        Camera.main.transform.GetComponent<WaterWaveEffect>().StartWave(item.transform.position);
        // The item list is taken once, so items created while the ring grows are not hit by it.
        List<Item> items = GetListItem();
        // Records which items are already handled, so each one is punched and destroyed at most
        // once across all frames.
        List<Item> effectedItems = new List<Item>();
        float effectRaidus = 0f;
        float speed = 4.5f;
        inBreakerEffect = true;
        Vector3 startPos = item.transform.position;
        // The radius grows by 4.5 units per second up to 20, which takes about 4.4 s. An item 3
        // units away is reached after about 0.67 s.
        while (effectRaidus < 20f)
        {
            effectRaidus += speed * Time.deltaTime;
            Debug.DrawLine(startPos, startPos + effectRaidus * Vector3.right);
            foreach (Item other in items)
            {
                if (!effectedItems.Contains(other) && other != null)//判断与中心距离及特效的半径
                {
                    if (effectRaidus > Vector3.Distance(other.transform.position, startPos))
                    {
                        // The item is marked before the node check, so an item with no node is
                        // skipped on every later frame as well.
                        effectedItems.Add(other);
                        Node node = other.node;
                        if (node == null || node.item == null)
                        {
                            continue;
                        }
                        if (other.Movable())//是否物体能移动
                        {
                            Vector3 dir = other.transform.position - startPos;
                            dir = dir.normalized;
                            // The push falls off with the square root of the distance. At distance
                            // 4 the strength is bombPower / 2, and at distance 9 it is bombPower /
                            // 3.
                            float strength = bombPower / Mathf.Sqrt(Vector3.Distance(other.transform.position, startPos));
                            dir = dir * strength;
                            Transform child = other.transform.GetChild(0);
                            // The child offset is reset and its running tweens are killed, so a
                            // new punch does not stack on an unfinished one.
                            child.transform.localPosition = Vector3.zero;
                            DOTween.Kill(child);
                            // Both onComplete handlers put the child back at rest: zero local
                            // offset and unit scale.
                            other.transform.GetChild(0).transform.DOPunchPosition(dir, bombPunch.duration, bombPunch.vibrato).onComplete += delegate()
                            {
                                child.transform.localPosition = Vector3.zero;
                            };

                            other.transform.GetChild(0).transform.DOPunchScale(dir * 0.1f, bombPunch.duration, bombPunch.vibrato).onComplete += delegate()
                            {
                                child.transform.localScale = Vector3.one;
                            };
                        }
                        other.Destroy(false, true);
                    }
                }
            }

            // Each pass of the loop advances the ring by exactly one frame's worth.
            yield return new WaitForEndOfFrame();
        }

        yield return Yielders.GetWaitForSeconds(0.1f);
        // The flag is cleared only after a 0.1 s pause, and only then are matches searched again.
        inBreakerEffect = false;

        FindMatches();

    }


    /// <summary>
    /// 两个彩虹相遇消除
    /// </summary>
    public void TwoRainbowDestroy(Item rainbow, Item otherRainbow)
    {
        StartCoroutine(TwoRainbowDestroyCoroutine(rainbow, otherRainbow));
    }

    private IEnumerator TwoRainbowDestroyCoroutine(Item rainbow, Item otherRainbow)
    {
        // CanvasFX must exist, or Find returns null and the next line throws. The mask fades from
        // clear to 0.85 alpha over 0.15 s.
        GameObject canvasFX = GameObject.Find("CanvasFX");
        GameObject maskPanel = canvasFX.transform.Find("Panel").gameObject;
        if (maskPanel != null)
        {
            maskPanel.gameObject.SetActive(true);
            maskPanel.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            maskPanel.GetComponent<Image>().DOFade(0.85f, 0.15f).SetEase(Ease.OutSine);
        }

        // If either rainbow stands on footcloth, every node the ring reaches spreads footcloth.
        bool footclothSpread = false;
        if (rainbow.node.footcloth != null || otherRainbow.node.footcloth != null)
        {
            footclothSpread = true;
        }
        inRainbowDestroy = true;
        AudioManager.Instance.PlaySoundToolSameSame();

        Vector3 startPos = rainbow.transform.position;

        // The particle effect sits at the midpoint of the two rainbows and is turned 90 degrees
        // when both nodes share the same j.
        Vector3 centerPos = (rainbow.transform.position + otherRainbow.transform.position) / 2;
        GameObject goFXTwo = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_tow", centerPos, null, -1f);
        if (rainbow.node.j == otherRainbow.node.j)
        {
            goFXTwo.transform.Rotate(Vector3.forward, 90f);
        }

        // Clearing the sprites hides both rainbows while the effect plays, before they are
        // destroyed 0.75 s later.
        if (rainbow.goSprite != null)
        {
            rainbow.goSprite.GetComponent<SpriteRenderer>().sprite = null;
        }
        if (otherRainbow.goSprite != null)
        {
            otherRainbow.goSprite.GetComponent<SpriteRenderer>().sprite = null;
        }

        // Timeline: after 0.5 s the end effect spawns and the mask fades out over 1.5 s. After
        // another 0.25 s the rainbows are destroyed and the ring starts.
        yield return Yielders.GetWaitForSeconds(0.5f);
        GameObject goFXEnd = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_xiaochu_same_tow1", centerPos, null, -1f);
        if (maskPanel != null)
        {
            maskPanel.GetComponent<Image>().DOFade(0f, 1.5f).SetEase(Ease.InOutSine).OnComplete(delegate()
            {
                maskPanel.gameObject.SetActive(false);
            });
        }

        yield return Yielders.GetWaitForSeconds(0.25f);
        AudioManager.Instance.PlaySound("Sound/sound_tool_bomb1");
        rainbow.Destroy(true, true);
        otherRainbow.Destroy(true, true);

        List<Item> items = GetListItem();
        float effectRaidus = 0f;
        float speed = 8f;
        inBreakerEffect = true;

        // The ring's end radius is 5 plus 1.5 times the distance from the first rainbow to node
        // (4,4). At distance 2 this gives 8, which takes about 1 s at speed 8.
        float requiredRedius = 5 + (startPos - GetNode(4, 4).WorldPosition()).magnitude * 1.5f;
        Debug.Log("Redius: " + requiredRedius);
        Debug.Log("StartPos: " + (startPos - GetNode(5, 5).WorldPosition()).magnitude);
        // Both dictionaries are keyed by board order, so each node is blurred once and each item
        // is destroyed once during this clear.
        dictOrderItem.Clear();
        dictOrderNode.Clear();
        while (effectRaidus < requiredRedius)
        {
            effectRaidus += speed * Time.deltaTime;
            Debug.DrawLine(startPos, startPos + effectRaidus * Vector3.right);
            foreach (Node node in GetNodes())
            {
                if (node == null)
                {
                    continue;
                }
                Item other = node.item;

                if (!dictOrderNode.ContainsKey(node.OrderOnBoard()))
                {
                    // Node distance uses the start point moved to the node's z, so only the planar
                    // distance counts. The item check below uses the full 3D distance.
                    if (effectRaidus > Vector3.Distance(node.transform.position, new Vector3(startPos.x, startPos.y, node.transform.position.z)))
                    {
                        node.Blur();
                        dictOrderNode.Add(node.OrderOnBoard(), node);
                    }
                }


                if (other != null && !dictOrderItem.ContainsKey(node.OrderOnBoard()))//判断与中心距离及特效的半径
                {
                    if (effectRaidus > Vector3.Distance(other.transform.position, startPos))
                    {
                        // The item is recorded before the node check, so an item whose node is
                        // gone is skipped for the rest of the ring.
                        dictOrderItem.Add(node.OrderOnBoard(), other);

                        Node otherNode = other.node;
                        if (otherNode == null || otherNode.item == null)
                        {
                            continue;
                        }
                        if (otherNode != null && footclothSpread)
                        {
                            otherNode.FootclothSpread();
                        }
                        if (other.Movable())//是否物体能移动
                        {
                            Vector3 dir = other.transform.position - startPos;
                            dir = dir.normalized;
                            float strength = bombPower / Mathf.Sqrt(Vector3.Distance(other.transform.position, startPos));
                            dir = dir * strength;
                            Transform child = other.transform.GetChild(0);
                            child.transform.localPosition = Vector3.zero;
                            // dontDestroyNeighbor is set before Destroy on both branches. A bomb
                            // breaker is first switched to its second-bomb state.
                            other.dontDestroyNeighbor = true;
                            if (other.IsBombBreaker())
                            {
                                other.SetToSecondBomb();
                            }
                            other.Destroy(false, true);
                        }
                        else
                        {
                            other.dontDestroyNeighbor = true;
                            other.Destroy(false, true);
                        }
                    }
                }
            }

            yield return new WaitForEndOfFrame();
        }

        yield return Yielders.GetWaitForSeconds(0.1f);
        inBreakerEffect = false;

        // inRainbowDestroy stays true while FindMatches runs and is cleared only after it returns.
        FindMatches();
        inRainbowDestroy = false;
    }

    private void StartWaveEffect(Vector3 centerPos)
    {
        Camera.main.transform.GetComponent<WaterWaveEffect>().enabled = true;
        Camera.main.transform.GetComponent<WaterWaveEffect>().enableEffect = true;
        Camera.main.transform.GetComponent<WaterWaveEffect>().StartWave(centerPos);
    }

    private void StopWaveEffect()
    {
        // Only the component is disabled; enableEffect keeps its value until StartWaveEffect sets
        // it again.
        Camera.main.transform.GetComponent<WaterWaveEffect>().enabled = false;
    }


    private IEnumerator OnLevelComplete()
    {
        // Bonus time runs when MoveLeft is not negative, or when some node that can store an item
        // holds a breaker or cookie rainbow. The found node counts as true through Unity's
        // object-to-bool conversion.
        if (MoveLeft >= 0 || nodes.Find(delegate (Node a)
        {
            return a != null && a.CanStoreItem() && a.item != null && (a.item.IsBreaker() || a.item.IsCookieRainbow());//特殊物体消
        }))
        {
            stopTimer = true;
            state = GameState.BonusTime;
            LevelLoader.Instance.ColorCount = 6;
            tipWordUI.Show("Textures/word/word_complete", 0f);
            AudioManager.Instance.PlaySound("Sound/word_missioncompleted");
            // The completion word and sound get 2.5 s before BonusTime starts.
            yield return Yielders.GetWaitForSeconds(2.5f);

            StartCoroutine(BonusTime());
        }
        else
        {
            state = GameState.GameWin;
            yield return Yielders.GetWaitForSeconds(1.5f);
            winUI.Show();

        }
    }

    private IEnumerator OnLevelFailed()
    {
        state = GameState.GameFailed;
        yield return Yielders.GetWaitForSeconds(0.5f);
        // matchCount is decremented and swapLock is released before the out-of-moves panel opens.
        matchCount--;
        swapLock = false;
        outofmoveUI.Show();
    }


}
