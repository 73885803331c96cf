/*
 * Reuses UIDiscount, reporting UIType.Discount4999, the type OnClose hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDiscount4999 : UIDiscount
{
    public override UIType GetUIType()
    {
        return UIType.Discount4999;
    }
}
