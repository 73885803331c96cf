/*
 * Level-failed dialog. Show reports the failure to analytics when a Board exists and its flag
 * allows it, plays failure music, fades the background to 0.75 alpha and scales the content from
 * zero to full size over one second. The Quit button, hidden in Awake, appears only when that
 * scale ends. Quit returns to LevelSelect, passing a callback that calls OnFail on its
 * LevelSelectSceneController.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIFailed : MonoBehaviour
{
    Button btnQuit;
    Button btnReplay;
    GameObject contentGo;

    void Awake()
    {
        contentGo = transform.Find("Content").gameObject;

        contentGo.transform.localScale = Vector3.zero;

        btnQuit = transform.Find ("Content/ButtonQuit").GetComponent<Button> ();
        btnQuit.onClick.AddListener (() => {
            Transition.LoadLevel("LevelSelect", () => FindObjectOfType<LevelSelectSceneController>().OnFail());
        });
        btnQuit.gameObject.SetActive(false);
    }

    Text         textContent { get { return GetComponentInChildren<Text>(); } }
    public void  Show()
    {
        Board board = GameObject.FindObjectOfType<Board>();

        if (board != null && board.alreadyAnalyticsLevelFailed == false)
        {

            AndroidSDKManager.Instance.AnalyticsLevelFailed(LevelLoader.Instance.level);
        }

        AudioManager.Instance.PlayBGMFail ();
        gameObject.SetActive (true);
        GetComponent<Image> ().color = new Color (0, 0, 0, 0);
        GetComponent<Image> ().DOFade (0.75f, 0.6f);

        contentGo.transform.DOScale (1 * Vector3.one, 1).SetEase (Ease.OutQuint).onComplete = ()=>
        {
            btnQuit.gameObject.SetActive(true);
        };
    }
}
