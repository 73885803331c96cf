/*
 * Quit-confirmation panel built on BaseUIPanel. Its quit button calls Application.Quit, Show also
 * shows the native ad and starts a fade-in, and OnClose hides that ad after the base close logic.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIQuitGame : BaseUIPanel
{
    private Button btnQuit;

    public override UIType GetUIType()
    {
        return UIType.QuitGame;
    }

    protected override void Awake()
    {
        base.Awake();
        btnQuit = transform.Find("Content/ButtonQuit").GetComponent<Button>();
        btnQuit.onClick.AddListener(() =>
        {
            Application.Quit();
        });
    }

    public override void Show()
    {
        base.Show();
        AndroidSDKManager.Instance.ShowNative();
        StartCoroutine(AnimShow());
    }

    /// <summary>
    /// Fades the backdrop alpha from 0 toward 152/255 at 2 per second, about 0.3 s, and scales the
    /// content alpha by the same ratio so both finish together; for example, a backdrop alpha of
    /// 0.298 gives a content alpha of 0.5.
    /// </summary>
    IEnumerator AnimShow()
    {
        float panelAlpha = 0f;
        GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        transform.Find("Content").GetComponent<CanvasGroup>().alpha = 0f;
        while (panelAlpha < 152f / 255)
        {
            panelAlpha += Time.deltaTime * 2;
            GetComponent<Image>().color = new Color(0f, 0f, 0f, panelAlpha);
            transform.Find("Content").GetComponent<CanvasGroup>().alpha = panelAlpha / (152f / 255);
            yield return null;
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        AndroidSDKManager.Instance.HideNative();
    }
}
