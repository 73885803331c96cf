using System.Collections.Generic;
using UnityEngine;

public static class Util
{
    public static bool IsNullOrEmpty<T>(this List<T> list)
    {
        return list == null || list.Count == 0;
    }

    public static bool IsNumeric(string str)
    {
        int value;
        return int.TryParse(str, out value);
    }

    /// <summary>
    /// max is exclusive, as in Random.Range(int, int).
    /// </summary>
    public static int GetRandomInt(int min, int max)
    {
        return Random.Range(min, max);
    }

    /// <summary>
    /// corners as filled by RectTransform.GetWorldCorners: bottom-left, top-left, top-right,
    /// bottom-right.
    /// </summary>
    public static Vector3 GetCenterByWorldCorners(Vector3[] corners)
    {
        return (corners[0] + corners[2]) / 2f;
    }

    /// <summary>
    /// The world-space centre of a UI element.
    /// </summary>
    public static Vector3 GetUIItemPosition(GameObject uiItem)
    {
        RectTransform rect = uiItem.GetComponent<RectTransform>();
        if (rect == null)
        {
            return uiItem.transform.position;
        }
        Vector3[] corners = new Vector3[4];
        rect.GetWorldCorners(corners);
        return GetCenterByWorldCorners(corners);
    }

    public static bool ContainInAllValues<TKey, TValue>(Dictionary<TKey, List<TValue>> dict, TValue value)
    {
        foreach (List<TValue> values in dict.Values)
        {
            if (values != null && values.Contains(value))
            {
                return true;
            }
        }
        return false;
    }
}
