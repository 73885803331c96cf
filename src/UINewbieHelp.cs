using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial over the board: a dark mask with the cells of help_screen left open, the help
/// picture, and a hand pointing at the swap to make or at the booster to pick and its cell.
/// Board and Item take the guided input; this panel only shows the way.
/// </summary>
public class UINewbieHelp : MonoBehaviour
{
    private const string HelpPath = "Textures/help/";
    private const string HelpLightPath = "Textures/help/help_light";

    public bool clickedMagic;

    private GameObject contentGo;
    private Image imageHelp;
    private Transform handTrans;
    private List<GameObject> lights = new List<GameObject>();

    void Awake()
    {
        contentGo = transform.Find("Content").gameObject;
        imageHelp = transform.Find("Content/ImageHelp").GetComponent<Image>();
        handTrans = transform.Find("Content/Hand");
        // The object itself stays active, since Board, Booster and Item look it up by type.
        contentGo.SetActive(false);
    }

    public void Show()
    {
        LevelLoader levelLoader = LevelLoader.Instance;
        Board board = FindObjectOfType<Board>();
        clickedMagic = false;
        contentGo.SetActive(true);

        if (!string.IsNullOrEmpty(levelLoader.helpImage))
        {
            GameObject goHelp = Resources.Load<GameObject>(HelpPath + Path.GetFileNameWithoutExtension(levelLoader.helpImage));
            imageHelp.sprite = goHelp.GetComponent<SpriteRenderer>().sprite;
            imageHelp.SetNativeSize();
        }

        // A non-zero help_screen entry leaves that cell open: it gets a light above the mask.
        for (int i = 0; i < levelLoader.row; i++)
        {
            for (int j = 0; j < levelLoader.column; j++)
            {
                int order = i * levelLoader.column + j;
                if (order < levelLoader.helpScreen.Count && levelLoader.helpScreen[order] != 0)
                {
                    OpenCell(board.GetNode(i, j));
                }
            }
        }

        if (!string.IsNullOrEmpty(levelLoader.helpMagic))
        {
            // The help asks for a booster first; Booster calls NextHelpStep when it is picked.
            Booster booster = FindObjectOfType<Booster>();
            booster.inHelp = true;
            BoosterType boosterType = GetHelpBoosterType(levelLoader.helpMagic);
            foreach (UIBoosterItem boosterItem in booster.boosterItems)
            {
                if (boosterItem.boosterType == boosterType)
                {
                    PointAt(boosterItem.transform.position, boosterItem.transform.position - Vector3.up * 0.3f);
                }
            }
        }
        else if (levelLoader.helpPointsList.Count >= 2)
        {
            // The hand slides from the first help point to the second, the swap to make.
            PointAt(board.GetNode((int)levelLoader.helpPointsList[0].x, (int)levelLoader.helpPointsList[0].y).transform.position,
                board.GetNode((int)levelLoader.helpPointsList[1].x, (int)levelLoader.helpPointsList[1].y).transform.position);
        }
    }

    /// <summary>
    /// The booster is picked: the hand moves on to the cell to use it on.
    /// </summary>
    public void NextHelpStep()
    {
        clickedMagic = true;
        Board board = FindObjectOfType<Board>();
        Vector2 point = LevelLoader.Instance.helpMagicPoint;
        Node node = board.GetNode((int)point.x, (int)point.y);
        OpenCell(node);
        PointAt(node.transform.position, node.transform.position - Vector3.up * 0.3f);
    }

    public void Close()
    {
        DOTween.Kill(handTrans);
        foreach (GameObject light in lights)
        {
            Destroy(light);
        }
        lights.Clear();
        contentGo.SetActive(false);
    }

    private void OpenCell(Node node)
    {
        if (node == null || node.transform.Find("HelpLight") != null)
        {
            return;
        }
        GameObject light = ResourceManager.CreateSprite(HelpLightPath, node.transform, SortingOrders.UI_NewbieHelp, "UI");
        light.name = "HelpLight";
        light.layer = LayerMask.NameToLayer("UI");
        lights.Add(light);
    }

    private void PointAt(Vector3 from, Vector3 to)
    {
        DOTween.Kill(handTrans);
        handTrans.position = from;
        handTrans.DOMove(to, 0.8f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// helping_magic_gaming names the booster: hammer (single), bomb or same.
    /// </summary>
    private BoosterType GetHelpBoosterType(string helpMagic)
    {
        if (helpMagic.Contains("same"))
        {
            return BoosterType.SameDestroy;
        }
        if (helpMagic.Contains("bomb"))
        {
            return BoosterType.BombDestroy;
        }
        return BoosterType.SingleDestroy;
    }
}
