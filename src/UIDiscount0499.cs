/*
 * Reuses UIDiscount, reporting UIType.Discount0499, the type OnClose hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDiscount0499 : UIDiscount
{
    public override UIType GetUIType()
    {
        return UIType.Discount0499;
    }
}
