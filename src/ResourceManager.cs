/*
 * Every public overload leads to one private CreateSprite. It loads straight from Resources,
 * bypassing the ResMgr cache, builds the object, then applies sorting to the root SpriteRenderer.
 * Only the path-only overload leaves the sorting order as it is.
 */
using UnityEngine;

/// <summary>
/// Makes a GameObject showing the sprite at a Resources path. The path may hold a prefab (cloned
/// as it is) or a sprite (put on a new object's SpriteRenderer); nothing there gives null.
/// </summary>
public static class ResourceManager
{
    public static GameObject CreateSprite(string path)
    {
        return CreateSprite(path, null, 0, null, false);
    }

    public static GameObject CreateSprite(string path, int sortingOrder)
    {
        return CreateSprite(path, null, sortingOrder, null, true);
    }

    public static GameObject CreateSprite(string path, Transform parent, int sortingOrder)
    {
        return CreateSprite(path, parent, sortingOrder, null, true);
    }

    public static GameObject CreateSprite(string path, Transform parent, int sortingOrder, string sortingLayerName)
    {
        return CreateSprite(path, parent, sortingOrder, sortingLayerName, true);
    }

    private static GameObject CreateSprite(string path, Transform parent, int sortingOrder, string sortingLayerName, bool setOrder)
    {
        Object res = Resources.Load(path);
        GameObject go = null;
        if (res is GameObject)
        {
            // A prefab keeps its own renderers and position. Sorting below touches only a
            // SpriteRenderer on its root, not on its children.
            go = (parent != null ? Object.Instantiate(res, parent) : Object.Instantiate(res)) as GameObject;
        }
        else if (res is Sprite)
        {
            go = new GameObject(res.name);
            go.AddComponent<SpriteRenderer>().sprite = res as Sprite;
            if (parent != null)
            {
                go.transform.SetParent(parent);
                // The new object sits at the parent's origin; without a parent it stays at the
                // world origin.
                go.transform.localPosition = Vector3.zero;
            }
        }
        else
        {
            return null;
        }
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            if (setOrder)
            {
                // With setOrder false a prefab keeps its own sortingOrder instead of being reset
                // to 0.
                sr.sortingOrder = sortingOrder;
            }
            if (sortingLayerName != null)
            {
                sr.sortingLayerName = sortingLayerName;
            }
        }
        return go;
    }
}
