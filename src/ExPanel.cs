/*
 * Animates a popup panel's Content child in one of two ways. Show() and Hide() cross-fade the
 * child's Animator to PanelContentPopShow or PanelContentPopOut, while the Vector3 overloads tween
 * its local Y to endPos.y with DOTween. With FadePanel set, the panel's own Image fades to 0.75
 * alpha on show and back to 0 on hide.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using DG.Tweening.Plugins.Options;

public class ExPanel : MonoBehaviour {

    public bool FadePanel = false;      //是否需要改变alpha

    private Animator m_Animator;
    private Animator m_AnimatorContent;

    private Transform m_contentTrans;

    void Awake()
    {
        m_Animator = GetComponent<Animator>();
        m_AnimatorContent = transform.Find("Content").GetComponent<Animator>();

        m_contentTrans = transform.Find("Content");
    }

    public void Show()
    {
        if (FadePanel)
        {
            // Resetting to transparent black makes every show fade in from 0, and because the
            // tween changes only alpha, the backdrop ends as black at 0.75.
            GetComponent<Image>().color = new Color(0,0,0,0);
            GetComponent<Image>().DOFade(0.75f, 0.35f);
        }

        //内容scale
        m_AnimatorContent.CrossFade("PanelContentPopShow", 0.05f);
    }

    public void Show(Vector3 endPos)
    {
        if (FadePanel)
        {
            GetComponent<Image>().color = new Color(0, 0, 0, 0);
            GetComponent<Image>().DOFade(0.75f, 0.35f);
        }

        m_contentTrans.transform.DOLocalMoveY(endPos.y, 0.6f).SetEase(Ease.OutQuint);
    }

    public void Hide(Vector3 endPos, System.Action onComplete = null)
    {
        if (FadePanel)
        {
            GetComponent<Image>().DOFade(0f, 0.35f);
        }

        if (m_contentTrans.gameObject.GetComponent<CanvasGroup>() == null)
        {
            m_contentTrans.gameObject.AddComponent<CanvasGroup>();
        }
        // After the 0.49 s fade the alpha is set back to 1 so the content is visible on the next
        // show, while onComplete waits for the 0.5 s move instead.
        m_contentTrans.gameObject.GetComponent<CanvasGroup>()
            .DOFade(0, 0.49f).OnComplete(() => { m_contentTrans.gameObject.GetComponent<CanvasGroup>().alpha = 1; });
        
        m_contentTrans.transform
            .DOLocalMoveY(endPos.y, 0.5f).SetEase(Ease.OutQuad).OnComplete(()=> { if (onComplete != null) { onComplete(); } });
    }

    public void Hide()
    {
        if (FadePanel)
        {
            GetComponent<Image>().DOFade(0f, 0.35f);
        }
        //内容scale
        m_AnimatorContent.CrossFade("PanelContentPopOut", 0.05f);
    }
}
