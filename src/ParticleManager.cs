using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns effect prefabs and keeps the finished ones, per path, for reuse.
/// </summary>
public class ParticleManager : MonoBehaviour
{
    public static ParticleManager Instance;

    private Dictionary<string, Queue<GameObject>> pool = new Dictionary<string, Queue<GameObject>>();

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    /// <summary>
    /// With a parent, position is local to it and the effect stays with the parent (portals, the
    /// rainbow's glow); without one, position is in the world and FXSelfDestroy hands the effect
    /// back after its time. z puts the effect in front of the board (negative) or behind it.
    /// </summary>
    public GameObject SpawnParticle(string path, Vector3 position, Transform parent = null, float z = 0f)
    {
        GameObject go = null;
        Queue<GameObject> queue;
        if (pool.TryGetValue(path, out queue))
        {
            // Callers may destroy an effect they were given, so dead entries are skipped.
            while (go == null && queue.Count > 0)
            {
                go = queue.Dequeue();
            }
            // Some callers turn the effect they get; a reused one starts unturned again.
            if (go != null)
            {
                go.transform.localRotation = Quaternion.identity;
            }
        }
        if (go == null)
        {
            go = Instantiate(Resources.Load(path)) as GameObject;
        }
        go.transform.SetParent(parent);
        position.z = z;
        if (parent != null)
        {
            go.transform.localPosition = position;
        }
        else
        {
            go.transform.position = position;
        }
        go.SetActive(true);

        FXSelfDestroy fx = go.GetComponent<FXSelfDestroy>();
        if (parent == null)
        {
            if (fx == null)
            {
                fx = go.AddComponent<FXSelfDestroy>();
            }
            fx.path = path;
            fx.enabled = true;
        }
        else if (fx != null)
        {
            fx.enabled = false;
        }
        return go;
    }

    public void RecycleParticle(string path, GameObject go)
    {
        go.SetActive(false);
        go.transform.SetParent(transform);
        Queue<GameObject> queue;
        if (!pool.TryGetValue(path, out queue))
        {
            queue = new Queue<GameObject>();
            pool.Add(path, queue);
        }
        queue.Enqueue(go);
    }
}
