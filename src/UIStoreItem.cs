using UnityEngine;
using UnityEngine.UI;

public class UIStoreItem : MonoBehaviour
{
	public string itemName = "coin_1000";
	private Button btnBuy;

	void Awake()
	{
		btnBuy = transform.Find("Button").GetComponent<Button>();
		btnBuy.onClick.AddListener(OnBuy);
	}

	private void OnBuy()
	{
		UIStore uiStore = transform.parent.parent.GetComponent<UIStore>();
		uiStore.BuyItem(itemName);
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}   // UIStoreItem
