/*
 * Popup that lists the level's goals and plays a timed drop-in, hold and slide-out before hiding
 * itself. Show resets the content to StartPos, rebuilds one item per goal from
 * LevelLoader.Instance.gameTargetData via Init, then runs a DOTween sequence that deactivates the
 * object when it completes. Items are kept in targetItems so the next Init can destroy them.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupTarget : MonoBehaviour
{
    public Transform startPosTrans;
    public Transform endPosTrans;
    public Transform outPosTrans;

    public GameObject content;
    public GameObject targetContainer;
    public GameObject targetItemUIPrefab;

    private List<GameObject> targetItems = new List<GameObject>();

    private Vector3 FireflyTargetPos;

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Adds one item per level goal, after removing the items of an earlier call.
    /// </summary>
    public void Init()
    {
        // Old items are destroyed before rebuilding so repeated Show calls do not stack
        // duplicates.
        foreach (GameObject item in targetItems)
        {
            Destroy(item);
        }
        targetItems.Clear();
        // With a null or empty goal list the container is left empty after the clear.
        if (LevelLoader.Instance.gameTargetData != null && LevelLoader.Instance.gameTargetData.Count > 0)
        {
            int targetCount = LevelLoader.Instance.gameTargetData.Count;
            for (int i = 0; i < LevelLoader.Instance.gameTargetData.Count; i++)
            {
                GameTarget target = LevelLoader.Instance.gameTargetData[i];
                var go = Instantiate(targetItemUIPrefab, targetContainer.transform);
                go.SetActive(true);
                // The resource at spritePath is loaded as a GameObject and only its SpriteRenderer
                // sprite is copied to the UI Image; a missing resource or missing SpriteRenderer
                // throws here.
                var spiteGO = Resources.Load(target.spritePath) as GameObject;
                go.GetComponent<Image>().sprite = spiteGO.GetComponent<SpriteRenderer>().sprite;
                go.GetComponentInChildren<Text>().text = target.amount.ToString();
                targetItems.Add(go);
                if (target.type == TargetType.Bear)
                {
                    // Bear goals get a fixed 35 by 55 size instead of the prefab's default.
                    go.GetComponent<RectTransform>().sizeDelta = new Vector3(35, 55);
                }
                else if (target.type == TargetType.Firefly)
                {
                    if (targetCount == 1)
                    {
                        FireflyTargetPos = targetContainer.transform.position;
                    }
                    else if (targetCount == 2)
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
                    else if (targetCount == 3)
                    {
                        if (i == 1)
                        {
                            FireflyTargetPos = targetContainer.transform.position;
                        }
                    }
                }
            }
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // The last show left the content at OutPos; it drops in from StartPos again.
        content.transform.position = startPosTrans.position;
        Init();
        // Timeline: 0.5 s wait, 0.7 s bounce down to EndPos height, 0.7 s hold, 0.5 s ease-in
        // slide to OutPos x, then 0.5 s wait, so the popup hides about 2.9 s after Show.
        var sequeue = DOTween.Sequence();
        sequeue
            .AppendInterval(0.5f)
            .Append(content.transform.DOMoveY(endPosTrans.position.y, 0.7f).SetEase(Ease.OutBounce))
            .AppendInterval(0.7f)
            .Append(content.transform.DOMoveX(outPosTrans.position.x, 0.5f).SetEase(Ease.InSine))
            .AppendInterval(0.5f);
        sequeue.onComplete += () =>
        {
            gameObject.SetActive(false);
        };
    }
}
