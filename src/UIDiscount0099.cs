/*
 * Reuses UIDiscount, reporting UIType.Discount0099, the type OnClose hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDiscount0099 : UIDiscount
{
    public override UIType GetUIType()
    {
        return UIType.Discount0099;
    }
}
