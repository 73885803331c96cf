using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level button on a map page: its number, a lock past the player's progress, and a tap that
/// opens the level info panel.
/// </summary>
public class UILevelItem2 : MonoBehaviour
{
    private int level;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void Set(int level)
    {
        this.level = level;
        transform.Find("Text").GetComponent<Text>().text = level.ToString();
        transform.Find("ImageLock").gameObject.SetActive(level > GameDataManager.Instance.LevelProgress);
    }

    void OnClick()
    {
        if (level > GameDataManager.Instance.LevelProgress)
        {
            return;
        }
        // The map opens on this group and page again when the player comes back from the level.
        UISelectLevel selectLevel = FindObjectOfType<UISelectLevel>();
        GameDataManager.Instance.bigLevelGroupIndex = selectLevel.CurLevelGroupIndex;
        GameDataManager.Instance.smallLevelGroupIndex = selectLevel.CurSmallGroupIndex;

        LevelLoader.Instance.LoadLevel(level);
        UIManager.Instance.ShowPanel(UIType.LevelInfo);
    }
}
