/*
 * Tracks at most one panel per UIType. ShowPanel and ShowAndGetPanel map the type to a prefab path
 * under Prefabs/UI/, instantiate it from ResMgr under the scene object named CanvasUI2, activate
 * it, record it in the dictionary and call BaseUIPanel.Show when that component is present.
 * HidePanel removes the entry and by default destroys the object, after which the type can be
 * shown again. For panels carrying BaseUIPanel, the default close button and OnDestroy both call
 * HidePanel, so the dictionary follows those panels however they are destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIManager : MonoBehaviour {

    public static UIManager Instance;

	// Use this for initialization
	void Awake () {
        // Only the first instance is stored and kept across scenes, and later instances stay alive
        // but are not reachable through Instance.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
	}

    const string uiPathRoot = "Prefabs/UI/";

    Dictionary<UIType, GameObject> dictUIGameObjects = new Dictionary<UIType, GameObject>();

    public UILevelInfo levelInfoUI;
    public UIBuyGameBeforeItem buyGameBeforeItemUI;

    /// <summary>
    /// 取得UI界面框架
    /// </summary>
    /// <param name="type"></param>
    public GameObject GetPanel(UIType type)
    {
        // Returns the live panel for the type, or null when it isn't shown or has been hidden.
        if (dictUIGameObjects.ContainsKey(type))
        {
            return dictUIGameObjects[type];
        }

        return null;
    }

    /// <summary>
    /// 显示一个UI界面
    /// </summary>
    /// <param name="type"></param>
    public void ShowPanel(UIType type)
    {
        //1. 加载到dict字典里面备用，里氏替换原则

        string path = GetUIPath(type);
        if(string.IsNullOrEmpty(path))
        {
            return;
        }

        // A type that is already shown is left as it is, so a second call neither creates a copy
        // nor calls Show again.
        if (dictUIGameObjects.ContainsKey(type))
        {
            return;
        }

        // The canvas is looked up by name on every call, and without CanvasUI2 in the scene
        // nothing is created or recorded.
        GameObject parentCanvas = GameObject.Find("CanvasUI2");
        if(parentCanvas != null)
        {
            GameObject panel = GameObject.Instantiate(ResMgr.GetInstance().LoadAssetSync(path) as GameObject,
                                            parentCanvas.transform);

           
            if (panel.activeSelf == false)
            {
                panel.SetActive(true);
            }

            //签入字典统一管理
            if (!dictUIGameObjects.ContainsKey(type))
            {
                dictUIGameObjects.Add(type, panel);
            }
           
            if(panel.GetComponent<BaseUIPanel>() != null)
            {
                panel.GetComponent<BaseUIPanel>().Show();
            }
        }
    }


    /// <summary>
    /// 显示一个UI界面
    /// </summary>
    /// <param name="type"></param>
    public GameObject ShowAndGetPanel(UIType type)
    {
        //1. 加载到dict字典里面备用，里氏替换原则
        string path = GetUIPath(type);
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }

        // Unlike GetPanel, this returns null for a type that is already shown rather than the
        // existing panel.
        if (dictUIGameObjects.ContainsKey(type))
        {
            return null;
        }

        GameObject parentCanvas = GameObject.Find("CanvasUI2");
        if (parentCanvas != null)
        {
            GameObject panel = GameObject.Instantiate(ResMgr.GetInstance().LoadAssetSync(path) as GameObject,
                                            parentCanvas.transform);
            if (panel.activeSelf == false)
            {
                panel.SetActive(true);
            }

            //签入字典统一管理
            if (!dictUIGameObjects.ContainsKey(type))
            {
                dictUIGameObjects.Add(type, panel);
            }

            if (panel.GetComponent<BaseUIPanel>() != null)
            {
                panel.GetComponent<BaseUIPanel>().Show();
            }

            return panel;
        }
        return null;
    }

    /// <summary>
    /// 隐藏UI界面框架
    /// </summary>
    public void HidePanel(UIType type, bool destroy = true)
    {
        GameObject panelModel = null;
        dictUIGameObjects.TryGetValue(type, out panelModel);
        
        if (panelModel != null)
        {
            // With destroy false only the entry is dropped, so the object stays in the scene
            // untracked and a later show creates a second one.
            if (destroy)
            {
                Destroy(panelModel);
            }

            // When HidePanel does the destroying, the entry is already gone before the panel's
            // OnDestroy calls HidePanel again, so that second call finds nothing.
            dictUIGameObjects.Remove(type);
        }
    }

    private string GetUIPath(UIType type)
    {
        // Unlisted types and None give null, which the show methods treat as nothing to show; for
        // example, UIType.Store gives "Prefabs/UI/PanelStore".
        string path = null;
        switch (type)
        {
            case UIType.None:
                break;
            case UIType.Store:
                path = uiPathRoot + "PanelStore";
                break;
            case UIType.LevelInfo:
                path = uiPathRoot + "PanelLevelInfo";
                break;
            case UIType.RaycastMask:
                path = uiPathRoot + "PanelRaycastMask";
                break;
            case UIType.QuitGame:
                path = uiPathRoot + "PanelQuitGame";
                break;
            case UIType.Discount0099:
                path = uiPathRoot + "PanelDiscount0099";
                break;
            case UIType.Discount0499:
                path = uiPathRoot + "PanelDiscount0499";
                break;
            case UIType.Discount0999:
                path = uiPathRoot + "PanelDiscount0999";
                break;
            case UIType.Discount1999:
                path = uiPathRoot + "PanelDiscount1999";
                break;
            case UIType.Discount4999:
                path = uiPathRoot + "PanelDiscount4999";
                break;
            case UIType.Discount9999:
                path = uiPathRoot + "PanelDiscount9999";
                break;
            default:
                break;
        }

        return path;
    }
}
