using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads assets through Resources and keeps them, so the splash preload serves later loads.
/// </summary>
public class ResMgr
{
    public interface ILoadListeners
    {
        void Success(UnityEngine.Object asset);
        void Failure();
    }

    static ResMgr instance;

    public static ResMgr GetInstance()
    {
        if (instance == null)
        {
            instance = new ResMgr();
        }
        return instance;
    }

    Dictionary<string, UnityEngine.Object> cache = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// A null type loads whatever asset is at the path; null when there is none.
    /// </summary>
    public UnityEngine.Object LoadAssetSync(string path, Type type = null)
    {
        string key = type == null ? path : path + ":" + type.Name;
        UnityEngine.Object asset;
        if (cache.TryGetValue(key, out asset) && asset != null)
        {
            return asset;
        }
        asset = type == null ? Resources.Load(path) : Resources.Load(path, type);
        if (asset != null)
        {
            cache[key] = asset;
        }
        return asset;
    }

    /// <summary>
    /// Answers at once: Success with the asset, or Failure when the path holds none. With keep
    /// false the asset is loaded without being kept.
    /// </summary>
    public void LoadAsset(string path, ILoadListeners listener, Type type, bool keep)
    {
        UnityEngine.Object asset;
        if (keep)
        {
            asset = LoadAssetSync(path, type);
        }
        else
        {
            asset = type == null ? Resources.Load(path) : Resources.Load(path, type);
        }
        if (asset != null)
        {
            listener.Success(asset);
        }
        else
        {
            listener.Failure();
        }
    }
}
