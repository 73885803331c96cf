/*
 * Win screen that fades in a dark backdrop, bounces in the content panel and reveals the quit
 * button when that tween ends. Show records level progress and adds the coins from the top bar to
 * the saved total. The video button, usable once, adds that same amount again and doubles the
 * number shown. Quitting loads the level select scene and, once it has loaded, sets win on its
 * controller.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIWin : MonoBehaviour
{
	public UITipWord tipWordUI;

	private Text textContent
	{
		get
		{
			return GetComponentInChildren<Text>();
		}
	}

	private Button btnQuit;
	private Button btnReplay;
	private Button btnWatchVideo;    //观看视频
	public ParticleSystem fxSunShines;
	private GameObject contentGo;
	public Text coinText;

	void Awake()
	{
		contentGo = transform.Find("Content").gameObject;
		contentGo.GetComponent<RectTransform>().localScale = Vector3.zero;

		btnQuit = contentGo.transform.Find("ButtonQuit").GetComponent<Button>();
		btnQuit.onClick.AddListener(delegate
		{
			// The handler is attached just before loading and removes itself in OnSceneLoaded, so
			// it runs for one load only.
			SceneManager.sceneLoaded += OnSceneLoaded;
			SceneManager.LoadSceneAsync("LevelSelect");
		});
		btnQuit.gameObject.SetActive(false);


		btnWatchVideo = contentGo.transform.Find("ButtonWatchVideo").GetComponent<Button>();
		if (!AndroidSDKManager.Instance.HasVideo())
		{
			btnWatchVideo.interactable = false;
			btnWatchVideo.gameObject.SetActive(false);
		}
		// Stays non-interactable until Show enables it, which happens only when a video is
		// available.
		btnWatchVideo.interactable = false;
		btnWatchVideo.GetComponent<Animator>().CrossFade("ButtonIdle", 0f);

		//观看视频
		btnWatchVideo.onClick.AddListener( delegate
		{
			if(watchedVideo)
			{
				return;
			}
			AndroidSDKManager.Instance.Use("video_win");
			AndroidSDKManager.Instance.ShowVideo(false, btnWatchVideo);
			watchedVideo = true;
			// Show has already saved the coins shown, so saving them again and doubling the label
			// gives double coins: 50 shown becomes 100, with 50 more saved.
			int doubleCount = int.Parse(coinText.text);
			GameDataManager.Instance.CoinCount += doubleCount;
			doubleCount *= 2;
			coinText.text = doubleCount.ToString();
			board.topUI.textCoin.text = doubleCount.ToString();
			btnWatchVideo.interactable = false;
			btnWatchVideo.gameObject.SetActive(false);
		});

		fxSunShines.gameObject.SetActive(false);
	}

	private bool watchedVideo = false;

	private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
	{
		LevelSelectSceneController controller = FindObjectOfType<LevelSelectSceneController>();
		if (controller != null)
		{
			controller.win = true;
		}
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	private Board board;
	public void Show()
	{
		Show2();
	}

	private void Show2()
	{
		if (board == null)
		{
			board = FindObjectOfType<Board>();
		}
		AndroidSDKManager.Instance.HideNative();
		//analytics level win
		if(board != null && !board.alreadyAnalyticsLevelFailed)
		{
			AndroidSDKManager.Instance.AnalyticsLevelFinish(LevelLoader.Instance.level);
		}
		AudioManager.Instance.PlayBGMSuccess();
		gameObject.SetActive(true);
		btnWatchVideo.interactable = AndroidSDKManager.Instance.HasVideo()?true:false;
		// The sun effect starts 0.28 seconds into the appearance.
		Invoke("PlayEffect", 0.28f);
		board = FindObjectOfType<Board>();
		coinText.text = board.topUI.CointCount.ToString();
		GetComponent<Image>().color = new Color(0, 0, 0, 0);
		GetComponent<Image>().DOFade(0.75f, 0.6f);
		contentGo.transform.DOScale(1f * Vector3.one, 1f).SetEase(Ease.OutBounce).onComplete += delegate
			{
				btnQuit = contentGo.transform.Find("ButtonQuit").GetComponent<Button>();
				btnQuit.gameObject.SetActive(true);
				if (btnQuit.GetComponent<Animator>())
				{
					btnQuit.GetComponent<Animator>().CrossFade("ButtonIdlePlay", 0f);
				}
			};
		// Progress moves forward only when the won level is the furthest unlocked one, so
		// replaying an earlier level does not skip ahead.
		if (LevelLoader.Instance.level == GameDataManager.Instance.LevelProgress)
		{
			GameDataManager.Instance.LevelProgress++;
		}
		GameDataManager.Instance.CoinCount += board.topUI.CointCount;
	}

	public void PlayEffect()
	{
		fxSunShines.gameObject.SetActive(true);
		// Stopping first makes the particle system restart from its beginning.
		fxSunShines.Stop();
		fxSunShines.Play();
	}

}   // UIWin
