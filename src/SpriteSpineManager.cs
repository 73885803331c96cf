/*
 * Pools instantiated prefabs in queues keyed first by asset path and then by skin, and keeps a
 * list of the ones handed out. GetSpine reuses a queued instance for that path and skin or
 * instantiates the asset from ResMgr. It then attaches or reuses a SpinePoolObject, initialises it
 * with the path, skin and animation, resets the scale and records the object as in use.
 * RecircleSpine queues an object back under the path and skin stored on its SpinePoolObject and
 * drops it from the in-use list. The first instance survives scene loads, and later copies destroy
 * themselves in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteSpineManager : MonoBehaviour
{
    public static SpriteSpineManager Instance;

    Dictionary<string, Dictionary<string, Queue<GameObject>>> pools = new Dictionary<string, Dictionary<string, Queue<GameObject>>>();

    public List<GameObject> listObjectUsing = new List<GameObject>();

  
    private string defaultSkinName = "default";

    public void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            DestroyImmediate(this.gameObject);
        }
    }
    // Use this for initialization
    void Start()
    {
    }

    void Update()
    {
    }

    public GameObject GetSpine(string path, string skin = "default", string animation = "none")
    {
        GameObject spine = null;

        if (pools.ContainsKey(path))
        {
            if (pools[path].ContainsKey(skin))
            {
                if (pools[path][skin] != null && pools[path][skin].Count > 0)
                {
                    spine = pools[path][skin].Dequeue();
                }
                else
                {
                    spine = GameObject.Instantiate(ResMgr.GetInstance().LoadAssetSync(path) as GameObject);
                }
            }
            else
            {
                spine = GameObject.Instantiate(ResMgr.GetInstance().LoadAssetSync(path) as GameObject);
            }
        }
        // This also catches a path with no pool yet and a dequeued object that has since been
        // destroyed, because Unity's null check is true for destroyed objects.
        if (spine == null)
        {
            spine = GameObject.Instantiate(ResMgr.GetInstance().LoadAssetSync(path) as GameObject);
        }

        if (spine.GetComponent<SpinePoolObject>() == null)
        {
            spine.AddComponent<SpinePoolObject>();
        }
        spine.GetComponent<SpinePoolObject>().Init(path, skin,animation);


        spine.transform.localScale = Vector3.one;

        listObjectUsing.Add(spine);
        return spine;
    }

    public void RecircleSpine(GameObject gameObject)
    {
        SpinePoolObject spinePoolObject = gameObject.GetComponent<SpinePoolObject>();
        // Objects without the component are neither queued nor removed from the in-use list.
        if (spinePoolObject != null)
        {
            // Queues are created only when an object is returned, so GetSpine finds a pool for a
            // path and skin only after one object of that pair has come back.
            if (!pools.ContainsKey(spinePoolObject.path))
            {
                pools.Add(spinePoolObject.path, new Dictionary<string, Queue<GameObject>>());
            }
            if (!pools[spinePoolObject.path].ContainsKey(spinePoolObject.skin))
            {
                pools[spinePoolObject.path].Add(spinePoolObject.skin, new Queue<GameObject>());
            }
            pools[spinePoolObject.path][spinePoolObject.skin].Enqueue(gameObject);

           
            if (listObjectUsing.Contains(gameObject))
            {
                listObjectUsing.Remove(gameObject);
            }
        }
    }

    public void RecircleAllUsingSpineObject()
    {
        if (listObjectUsing != null || listObjectUsing.Count > 0)
        {
            int length = listObjectUsing.Count;
            List<GameObject> unpoolable = new List<GameObject>();
            // Walking from the end keeps the indices valid if entries are removed from
            // listObjectUsing during the loop, as RecircleSpine does.
            for (int i = length - 1; i >= 0; i--)
            {
                if (listObjectUsing[i] == null)
                {
                    continue;
                }
                if (listObjectUsing[i].GetComponent<SpinePoolObject>())
                {
                    listObjectUsing[i].GetComponent<SpinePoolObject>().Recircle();
                }
                else
                {
                    // Entries without a SpinePoolObject are dropped from the in-use list only
                    // after the walk, while null entries are skipped and stay in the list.
                    unpoolable.Add(listObjectUsing[i]);
                }
            }

            if(unpoolable.Count > 0)
            {
                for (int i = 0; i < unpoolable.Count; i++)
                {
                    listObjectUsing.Remove(unpoolable[i]);
                }
            }
        }
    }
}
