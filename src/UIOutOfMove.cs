using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Out of moves or time: continue with five more moves (or more time) for coins or a video, or
/// give up and see the fail panel.
/// </summary>
public class UIOutOfMove : MonoBehaviour
{
    private const int ContinueMoves = 5;
    private const int ContinueSeconds = 15;

    private Button btnClose;
    private Button btnBuy;
    private Button btnVideo;
    private Text textPrice;
    private Image imageWord;
    private GameObject contentGo;

    private Board board;
    // Each continue in this level raises the price of the next one.
    private int continueCount;
    private int currentPrice;

    void Awake()
    {
        board = FindObjectOfType<Board>();

        contentGo = transform.Find("Content").gameObject;
        contentGo.transform.localScale = Vector3.zero;

        imageWord = transform.Find("Content/WordNoMore").GetComponent<Image>();

        btnClose = transform.Find("Content/ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(OnClose);

        btnBuy = transform.Find("Content/ButtonBuy").GetComponent<Button>();
        btnBuy.onClick.AddListener(OnBuy);
        textPrice = transform.Find("Content/ButtonBuy/Text").GetComponent<Text>();

        btnVideo = transform.Find("Content/ButtonVideo").GetComponent<Button>();
        btnVideo.onClick.AddListener(OnVideo);
    }

    public void Show()
    {
        AudioManager.Instance.PlaySoundDiaglogOut();
        gameObject.SetActive(true);
        SetWord(Configure.WordNoMoreMove);

        currentPrice = continueCount == 0 ? Price.OutOfMove1 : (continueCount == 1 ? Price.OutOfMove2 : Price.OutOfMove3);
        textPrice.text = currentPrice.ToString();
        btnVideo.interactable = AndroidSDKManager.Instance.HasVideo();

        GetComponent<Image>().color = new Color(0, 0, 0, 0);
        GetComponent<Image>().DOFade(0.75f, 0.6f);
        contentGo.transform.localScale = Vector3.zero;
        contentGo.transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Board calls this alone when the clock runs out, or right after Show.
    /// </summary>
    public void ShowNoMoreTime()
    {
        if (!gameObject.activeSelf)
        {
            Show();
        }
        SetWord(Configure.WordNoMoreTime);
    }

    private void SetWord(string wordPath)
    {
        imageWord.sprite = Resources.Load<GameObject>(wordPath).GetComponent<SpriteRenderer>().sprite;
        imageWord.SetNativeSize();
    }

    private void OnBuy()
    {
        AudioManager.Instance.PlaySoundButtonClick();
        // Too few coins opens the store; the panel stays for another try.
        if (GameDataManager.Instance.CoinCount < currentPrice)
        {
            UIManager.Instance.ShowPanel(UIType.Store);
            return;
        }
        GameDataManager.Instance.CoinCount -= currentPrice;
        AndroidSDKManager.Instance.BuyProp(Configure.PROP_FIVE_MOVE);
        Continue();
    }

    private void OnVideo()
    {
        if (!AndroidSDKManager.Instance.HasVideo())
        {
            return;
        }
        AudioManager.Instance.PlaySoundButtonClick();
        // A level that simply ran out of moves is an out-of-moves video; time up or a time bomb
        // is a lost level.
        bool outOfMoves = !board.timeMode && board.MoveLeft <= 0;
        AndroidSDKManager.Instance.Use(outOfMoves ? Configure.USE_VIDEO_OUTMOVE : Configure.USE_VIDEO_LOSE);
        AndroidSDKManager.Instance.ShowVideo(false, btnVideo);
        Continue();
    }

    private void Continue()
    {
        continueCount++;
        if (board.timeMode)
        {
            board.TimeLeft += ContinueSeconds;
        }
        else
        {
            // UITop counts its own moves; the MoveLeft broadcast then shows the board's count.
            board.topUI.IncreaseMoves(ContinueMoves);
            board.MoveLeft += ContinueMoves;
        }
        board.TimeBombTimeOver = false;
        board.stopTimer = false;
        board.state = GameState.None;
        gameObject.SetActive(false);
    }

    private void OnClose()
    {
        AudioManager.Instance.PlaySoundButtonClick();
        gameObject.SetActive(false);
        board.failedUI.Show();
    }
}
