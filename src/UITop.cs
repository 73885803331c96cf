/*
 * Top bar of the game screen, showing the level number, a coin counter, and either the remaining
 * moves or the remaining time depending on the level mode. Awake finds the child widgets and the
 * Board. Start fills them from the LevelLoader and subscribes to the UI_Refresh message, and
 * OnDestroy removes that subscription. Moves are kept both in a local counter, changed by
 * DecreaseMoves and IncreaseMoves, and on the Board, which RefreshView reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITop : MonoBehaviour
{
	private bool hide = false;
	private bool showCoin = false;
	public UIPause pauseUI;
	public Text textLevel;                  // currentLevel
	public Text textMoves;                  // textMoves
	private Text textTime;
	public int moves;                       //move from the current level
	private Button btnQuit;                 //button

	private GameObject goMove;
	private GameObject goTime;

	private Board board;

	public Transform coinUITransform;
	public Text textCoin;
	public CanvasGroup coinCanvasGroup;
	/// <summary>
	/// Starts at the level-finish award and grows by one with each CollectCoin call; UIWin later
	/// reads it as the coins earned for the level.
	/// </summary>
	public int CointCount = CoinAward.LevelFinish;


	void Awake()
	{
		board = FindObjectOfType<Board>();
		btnQuit = transform.Find("ButtonPause").GetComponent<Button>();
		btnQuit.onClick.AddListener(OnQuit);
		goMove = transform.Find("Moves").gameObject;
		goTime = transform.Find("Time").gameObject;
		textTime = goTime.transform.Find("Text").GetComponent<Text>();
		textCoin.text = CointCount.ToString();
	}

	private void OnQuit()
	{
		// The pause button is ignored while the board is in bonus time.
		if (board.state == GameState.BonusTime)
		{
			return;
		}
		AudioManager.Instance.PlaySoundButtonClick();
		pauseUI.Show();
	}

	void Start()
	{
		LevelLoader levelLoader = LevelLoader.Instance;
		textLevel.text = "~"+LevelLoader.Instance.level.ToString()+"~";
		if (levelLoader.timeMode)
		{
			goMove.SetActive(false);
			textTime.text = levelLoader.timeTotal + string.Empty;
		}
		else
		{
			goTime.SetActive(false);
			moves = LevelLoader.Instance.moves;
			textMoves.text = LevelLoader.Instance.moves.ToString();
		}
		Messenger.AddListener("UI_Refresh", RefreshView);
	}

	void Update()
	{
		if (hide)
		{
		}
		if (showCoin)
		{
			if (coinCanvasGroup.alpha < 1)
			{
				// After ShowCoin is called, the coin group fades in at three alpha units per
				// second.
				coinCanvasGroup.alpha += Time.deltaTime * 3;
			}
		}
	}

	private void RefreshView()
	{
		LevelLoader levelLoader = LevelLoader.Instance;
		if (!levelLoader.timeMode)
		{
			// In move mode the label follows the Board's moveLeft rather than the local moves
			// field.
			textMoves.text = board.moveLeft.ToString();
		}
		else
		{
			textTime.text = board.TimeLeft.ToString();
		}
	}

	public void DecreaseMoves()
	{
		moves--;
		textMoves.text = moves.ToString();
	}

	public void IncreaseMoves(int n)
	{
		moves += n;
		textMoves.text = moves.ToString();
	}

	public void UpdateTime(int time)
	{
		textTime.text = time.ToString();
	}

	private void OnDestroy()
	{
		Messenger.RemoveListener("UI_Refresh", RefreshView);
	}

	public void Hide()
	{
		hide = true;
	}

	public void ShowCoin()
	{
		showCoin = true;
	}

	public Vector3 GetCoinUIPosition()
	{
		return coinUITransform.position;
	}

	public void CollectCoin()
	{
		CointCount++;
		textCoin.text = CointCount.ToString();
	}
}   // UITop
