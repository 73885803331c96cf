/*
 * Drives a two-state sprite toggle button from UUIEventListener pointer events, which Awake
 * subscribes once. A press plays "ButtonDown" and a click sound and shows the current state's
 * pressed sprite. A release that follows a press plays "ButtonUp", shows the other state's normal
 * sprite and flips buttonOff, so each full press and release toggles between on and off. Leaving
 * during a press cancels it without toggling, and drags are passed on to DragCallback. The
 * Animator, Image and Button must be on the same GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[Serializable]
public class EXSpriteSwap{
    public Sprite NormalSprite;
    public Sprite PressedSprite;
}

[RequireComponent(typeof(Animator))]
public class EXButton : MonoBehaviour {
    public EXSpriteSwap OnSpriteSwap;
    public EXSpriteSwap OffSpriteSwap;


    private Animator m_Animator;
    private Image m_Image;

    public delegate void EventDataDelegate(GameObject go, PointerEventData eventData);
    public EventDataDelegate DragCallback;

    //是否进入中
    private bool inEnter = false;
    //是否按下中
    private bool inDown = false;

    /// <summary>
    /// False means the on state; only a completed press and release or SetOffSprite changes it.
    /// </summary>
    private bool buttonOff = false;

    /// <summary>
    /// Every pointer handler except the drag handler returns early when this is false, so disabling
    /// the Button also freezes the sprites and animation.
    /// </summary>
    public bool Interactable
    {
        get
        {
            return GetComponent<Button>().interactable;
        }
        set
        {
            GetComponent<Button>().interactable = value;
        }
    }
   

    #region MonoBehaviour function
    void Awake(){
        m_Animator = GetComponent<Animator>();
        m_Image = GetComponent<Image>();

        UUIEventListener.Get(gameObject).OnPointDownEvent += OnPointDown;
        UUIEventListener.Get(gameObject).OnPointUpEvent += OnPointUp;
        UUIEventListener.Get(gameObject).OnPointExitEvent += OnPointExit;
        UUIEventListener.Get(gameObject).OnDragEvent += OnDrag;

    }

    /// <summary>
    /// Gets the Image itself so it works before Unity has run Awake; the pointer handlers stay
    /// Awake's, one set.
    /// </summary>
    public void SetOffSprite()
    {
        m_Image = GetComponent<Image>();

        buttonOff = true;
        //变换状态
        Sprite pressedSprite = buttonOff ? OffSpriteSwap.PressedSprite : OnSpriteSwap.PressedSprite;
        // An off state with no pressed sprite of its own falls back to the on pressed sprite, and
        // if both are null the image is left unchanged.
        if (pressedSprite == null)
        {
            pressedSprite = OnSpriteSwap.PressedSprite;
        }
        if (pressedSprite != null)
        {
            m_Image.sprite = pressedSprite;
        }
    }

    #endregion

    #region private function
    void OnDrag(GameObject go, PointerEventData eventData){
        if(DragCallback!=null){
            DragCallback(go, eventData);
        }
    }

    void OnPointExit(GameObject go, PointerEventData eventData){
        if (!Interactable)
        {
            return;
        }
        // Exit only matters in the middle of a press: it clears inDown so the following pointer-up
        // does nothing, shows the on normal sprite and leaves buttonOff as it was.
        if (!inDown)
        {
            return;
        }
        inDown = false;
        m_Animator.CrossFade("ButtonUp", 0.1f);

        //替换一个恢复键图
        if (OnSpriteSwap!=null && OnSpriteSwap.NormalSprite != null)
        {
            m_Image.sprite = OnSpriteSwap.NormalSprite;
        }
    }

    void OnPointDown(GameObject go, PointerEventData eventData){
        if (!Interactable)
        {
            return;
        }
        inDown = true;
        m_Animator.CrossFade("ButtonDown", 0.1f);
        AudioManager.Instance.PlaySoundButtonClick();

        //变换状态
        Sprite pressedSprite = buttonOff ? OffSpriteSwap.PressedSprite : OnSpriteSwap.PressedSprite;
        if (pressedSprite == null)
        {
            pressedSprite = OnSpriteSwap.PressedSprite;
        }
        if (pressedSprite != null)
        {
            m_Image.sprite = pressedSprite;
        }
    }

    void OnPointUp(GameObject go, PointerEventData eventData){
        if (!Interactable)
        {
            return;
        }
        if (!inDown)
        {
            return;
        }
        inDown = false;
        m_Animator.CrossFade("ButtonUp", 0.1f);
        //替换一个恢复键图
        Sprite normalSprite = buttonOff ? OnSpriteSwap.NormalSprite : OffSpriteSwap.NormalSprite;
        if (normalSprite == null)
        {
            normalSprite = OnSpriteSwap.NormalSprite;
        }

        buttonOff = !buttonOff;

        if (normalSprite != null)
        {
            m_Image.sprite = normalSprite;
        }
    }

    #endregion
}
