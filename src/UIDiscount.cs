/*
 * Base for discount pack panels. The Buy button disables itself and starts a purchase of
 * discountPackID through AndroidSDKManager.Buy. Closing hides the panel through UIManager and
 * ExPanel, then destroys it 0.35 s later. Subclasses change only GetUIType.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIDiscount : BaseUIPanel
{

    public string discountPackID =  string.Empty;
    private Button btnBuy;

    public override UIType GetUIType()
    {
        return UIType.Discount;
    }

    protected override void Awake()
    {
        base.Awake();

        btnBuy = transform.Find("Content/ButtonBuy").GetComponent<Button>();
        btnBuy.onClick.AddListener(() => {

            OnBuy();

        });
    }

    private void OnBuy()
    {
        btnBuy.interactable = false;
        AndroidSDKManager.Instance.Buy(discountPackID);
    }


    protected override void OnClose()
    {
        UIManager.Instance.HidePanel(GetUIType(), false);

        Invoke("DeactiveSelf",0.35f);

        GetComponent<ExPanel>().Hide();
    }

    public void DeactiveSelf()
    {
        Destroy(gameObject);
    }
}
