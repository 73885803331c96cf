/*
 * Reuses UIDiscount, reporting UIType.Discount9999, the type OnClose hides.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIDiscount9999 : UIDiscount
{
    public override UIType GetUIType()
    {
        return UIType.Discount9999;
    }
}
