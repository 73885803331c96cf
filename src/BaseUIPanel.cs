/*
 * Base for UI panels that UIManager opens by type. The close button and the panel's own
 * destruction both clear its UIManager entry through GetUIType, and a "UI_Refresh" broadcast calls
 * RefreshView while the panel exists.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseUIPanel : MonoBehaviour
{
    public abstract UIType GetUIType();

    public delegate void OnDestroyed();
    public OnDestroyed OnDestroyedEvent;

    protected Button btnClose;

    protected virtual void Awake()
    {
        // Needs a child at Content/ButtonClose, and subclasses that override Awake or Start must
        // call base to keep the close and refresh wiring.
        btnClose = transform.Find("Content/ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(OnClose);
    }

    protected virtual void Start()
    {
        Messenger.AddListener("UI_Refresh", RefreshView);
    }

    protected virtual void RefreshView()
    {

    }

    public virtual void Show()
    {
        
    }

    void Update() {

    }

    protected virtual void OnClose()
    {
        UIManager.Instance.HidePanel(GetUIType());
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("UI_Refresh", RefreshView);
        UIManager.Instance.HidePanel(GetUIType());

        if (OnDestroyedEvent != null)
        {
            OnDestroyedEvent();
        }
    }
}
