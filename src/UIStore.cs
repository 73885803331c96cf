/*
 * Store panel that shows the saved coin count, offers a rewarded video for free coins when one is
 * available, and passes item purchases to the Android SDK manager.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIStore : BaseUIPanel
{
	private Button btnFreeCoin;
	private Text textCoinCount;

	public override UIType GetUIType()
	{
		return UIType.Store;
	}

	private void OnFreeCoin()
	{
		if (AndroidSDKManager.Instance.HasVideo())
		{
			AndroidSDKManager.Instance.Use("video_store");
			AndroidSDKManager.Instance.ShowVideo(true, btnFreeCoin);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		btnFreeCoin = transform.Find("Content/NoAds/Button").GetComponent<Button>();
		btnFreeCoin.onClick.AddListener(OnFreeCoin);
		// Availability is checked once here; OnFreeCoin checks it again before showing a video.
		if (!AndroidSDKManager.Instance.HasVideo())
		{
			btnFreeCoin.interactable = false;
		}
		textCoinCount = transform.Find("Content/GameObject/Text").GetComponent<Text>();
	}

	protected override void Start()
	{
		base.Start();
		// Runs after Awake has found the coin label, so the stored count shows when the panel
		// first appears.
		RefreshView();
	}

	protected override void RefreshView()
	{
		base.RefreshView();
		textCoinCount.text = GameDataManager.Instance.CoinCount.ToString();
	}

	private void Update()
	{

	}

	public void BuyItem(string itemName)
	{
		Debug.Log("Buy Item: " + itemName);
		AndroidSDKManager.Instance.Buy(itemName);
	}
}   // UIStore
