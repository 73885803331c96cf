/*
 * Level button that loads the level written on its child Text and switches to the Play scene,
 * unless LevelLoader is already loading.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UILevelItem : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        if (LevelLoader.Instance.loading)
        {
            return;
        }
        int level = int.Parse(GetComponentInChildren<Text>().text);
        LevelLoader.Instance.LoadLevel(level);
        LevelLoader.Instance.loading = true;
        Transition.LoadLevel("Play");
        // Stores the parent's world position in GameDataManager.scrollViewContentPos.
        GameDataManager.Instance.scrollViewContentPos = gameObject.transform.parent.transform.position;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
