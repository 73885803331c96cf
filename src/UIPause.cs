/*
 * Pause panel that slides its content between two anchor transforms through ExPanel and routes the
 * player out of the level. Show resets the content to StartPos and animates it to EndPos; OnClose
 * animates it back, then deactivates the object and clears isShow. Home and Retry both pass
 * through CanClick and end in the LevelSelect scene, with Retry also reloading the current level
 * once that scene has loaded. The music and sound buttons toggle AudioManager state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

/// <summary>
/// 暂停界面
/// </summary>
public class UIPause : MonoBehaviour
{
    #region UI Component
    /// <summary>
    /// 返回
    /// </summary>
    private Button btnClose;
    /// <summary>
    /// 退出
    /// </summary>
    private Button btnQuit;
    /// <summary>
    /// 重玩
    /// </summary>
    private Button btnReplay;
    /// <summary>
    /// 设置
    /// </summary>
    private Button btnBGMOn;
    private Button btnBGMOff;
    private Button btnSoundOn;
    private Button btnSoundOff;
    private Button btnMusicOn;

    private Board board;

    private AudioManager AudioManagerInstance { get { return AudioManager.Instance; } }
    #endregion
    #region Private Component
    private GameObject contentGo;
    private Transform startPosTrans;
    private Transform endPosTrans;
    private int pauseCount;
    #endregion

    public bool isShow = false;

    private void Awake()
    {
        // Board may be absent from the scene; CanClick then allows every click.
        board = FindObjectOfType<Board>();

        // Children are found by fixed path names, so renaming Content, StartPos, EndPos or any
        // button object makes Awake throw a null reference.
        contentGo = transform.Find("Content").gameObject;
        startPosTrans = transform.Find("StartPos").transform;
        endPosTrans = transform.Find("EndPos").transform;

        btnClose = transform.Find("Content/ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(OnClose);

        btnQuit = transform.Find("Content/ButtonHome").GetComponent<Button>();
        btnQuit.onClick.AddListener(() =>
        {
            if (!CanClick()) return;

            AndroidSDKManager.Instance.AnalyticsLevelFailed(LevelLoader.Instance.level);
            AndroidSDKManager.Instance.HideNative();
            SpriteSpineManager.Instance.RecircleAllUsingSpineObject();
            // Both buttons are disabled so a second tap on either cannot start another scene load.
            btnReplay.interactable = false;
            btnQuit.interactable = false;
            AudioManager.Instance.PlaySoundButtonClick();
            // Time scale persists across scene loads, so it is set back to normal before leaving.
            Time.timeScale = 1;
            Transition.LoadLevel("LevelSelect");
        });

        btnReplay = transform.Find("Content/ButtonRetry").GetComponent<Button>();
        btnReplay.onClick.AddListener(() =>
        {            
            if (!CanClick()) return;
            AndroidSDKManager.Instance.AnalyticsLevelFailed(LevelLoader.Instance.level);
            AndroidSDKManager.Instance.HideNative();
            SpriteSpineManager.Instance.RecircleAllUsingSpineObject();
            btnQuit.interactable = false;
            btnReplay.interactable = false;
            AudioManager.Instance.PlaySoundButtonClick();
            Time.timeScale = 1;
            // Subscribing before LoadScene makes OnSceneLoaded run once LevelSelect is ready, and
            // that handler reloads the same level from there.
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.LoadScene("LevelSelect");
        });
        btnMusicOn = transform.Find("Content/ButtonMusicOn").GetComponent<Button>();

        // The initial sprite shows the off state when BGM is already off.
        if (AudioManagerInstance.BgmOff)
        {
            btnMusicOn.GetComponent<EXButton>().SetOffSprite();
        }

        btnMusicOn.onClick.AddListener(() =>
        {
            // Each click calls the turn-on or turn-off method opposite to the current bgmOff
            // value.
            if (AudioManagerInstance.bgmOff)
            {
                AudioManagerInstance.BGMTurnOn();
            }
            else
            {
                AudioManagerInstance.BGMTurnOff();
            }
        });

        btnSoundOn = transform.Find("Content/ButtonSoundOn").GetComponent<Button>();
        if (AudioManagerInstance.SoundOff)
        {
            btnSoundOn.GetComponent<EXButton>().SetOffSprite();
        }

        btnSoundOn.onClick.AddListener(() =>
        {
            if (AudioManagerInstance.soundOff)
            {
                AudioManagerInstance.SoundTurnOn();
            }
            else
            {
                AudioManagerInstance.SoundTurnOff();
            }
        });
    }

    /// <summary>
    /// Returns false while the board is in GameWin, BonusTime or GameFailed, or once every target
    /// is complete; with no Board found it returns true.
    /// </summary>
    private bool CanClick()
    {
        if (board != null)
        {
            if (board.state == GameState.GameWin || board.state == GameState.BonusTime || board.state == GameState.GameFailed)
                return false;
            if (board.IsAllTargetComplete())
                return false;
        }
        return true;
    }

    void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        // Reloads the level that was active when Retry was pressed, then sets onReplay on the
        // LevelSelect controller if one exists.
        LevelLoader.Instance.LoadLevel(LevelLoader.Instance.level);
        var instance = FindObjectOfType<LevelSelectSceneController>();
        if (instance != null)
        {
            instance.onReplay = true;
        }

        // Unsubscribing limits the handler to this one load; otherwise every later scene load
        // would reload the level again.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    // Use this for initialization
    void Start()
    {

    }

    private void OnClose()
    {
        AndroidSDKManager.Instance.HideNative();
        AndroidSDKManager.Instance.HideInterstitial();
        AudioManager.Instance.PlaySoundButtonClick();
        Time.timeScale = 1;
        // The callback runs after the slide-out, deactivating the panel and putting the content
        // back at StartPos for the next Show.
        GetComponent<ExPanel>().Hide(startPosTrans.localPosition, () =>
        {
            gameObject.SetActive(false);
            contentGo.transform.localPosition = startPosTrans.localPosition;
            isShow = false;
        });
    }

    private void Update()
    {

    }

    /// <summary>
    /// Public entry that performs the same close, ad hiding, click sound and time-scale reset as
    /// the close button.
    /// </summary>
    public void Hide()
    {
        OnClose();
    }

    public void Show()
    {
        // isShow turns true at once, but only turns false after the hide animation finishes.
        isShow = true;
        pauseCount++;
        AndroidSDKManager.Instance.ShowNative();
        AndroidSDKManager.Instance.ShowInterstitial(SDKAgent.PAGE_PAUSE);

        if (pauseCount == 3)
        {
            pauseCount = 0;
        }

        gameObject.SetActive(true);
        // Content is placed at StartPos first so every Show animates from the same point to
        // EndPos.
        contentGo.transform.localPosition = startPosTrans.localPosition;
        AudioManager.Instance.PlaySoundDiaglogOut();
        GetComponent<ExPanel>().Show(endPosTrans.localPosition); ;
    }
}
