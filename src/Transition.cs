/*
 * Loads a scene behind a timed sequence that runs on a temporary "Transition" GameObject. The
 * object marks itself DontDestroyOnLoad so its coroutine survives the scene change, and it
 * destroys itself at the end.
 */
using System.Collections;
using System;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class Transition : MonoBehaviour
{

    // Use this for initialization
    void Awake ()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    // Use this for initialization
    void Start ()
    {
    }
  
    // Update is called once per frame
    void Update () {
		
	}

    /// <summary>
    /// 加载场景
    /// </summary>
    /// <param name="levelName"></param>
    public static void LoadLevel(string levelName)
    {
        Transition transition = new GameObject("Transition").AddComponent<Transition>();
        transition.StartCoroutine(transition.RunFade(levelName));
    }

    public static void LoadLevel(string levelName, Action onLoaded = null)
    {
        Transition transition = new GameObject("Transition").AddComponent<Transition>();
        transition.StartCoroutine(transition.RunFade(levelName, onLoaded));
    }

    IEnumerator RunFade(string levelName, Action onLoaded = null)
    {
        yield return Yielders.GetWaitForSeconds(0.5f);

        // The load is started but not awaited, so onLoaded runs on a fixed 0.2 s delay, and
        // LevelLoader's loading flag is cleared 0.5 + 0.2 + 0.5 = 1.2 s after LoadLevel.
        SceneManager.LoadSceneAsync(levelName);

        yield return Yielders.GetWaitForSeconds(0.2f);

        if (onLoaded != null)
        {
            onLoaded();
        }

        yield return Yielders.GetWaitForSeconds(0.5f);

        LevelLoader.Instance.loading = false;
        
        yield return new WaitForEndOfFrame();

        Destroy(this.gameObject);
    }
}
