/*
 * Reuses UIDiscount, reporting UIType.Discount1999, the type OnClose hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDiscount1999 : UIDiscount
{
    public override UIType GetUIType()
    {
        return UIType.Discount1999;
    }
}
