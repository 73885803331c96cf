/*
 * The back key on the splash screen opens the quit dialog under CanvasUI2 and has SDKAgent show
 * its native view. The test checks that the dialog fades in and that a second press while it is
 * open makes no new SDK call. It checks that the close button destroys the dialog and hides the
 * native view while staying on the splash. It then checks that a fresh back press reopens the
 * dialog, and that only its quit button sets Engine.QuitRequested.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class QuitGameTests
{
    [Fact]
    public void BackKeyOnTheSplash_OpensTheQuitDialog_CloseRemovesIt_QuitEndsTheGame()
    {
        using (GameHarness h = new GameHarness())
        {
            UISplash splash = Object.FindObjectOfType<UISplash>();
            h.Run("wait 1", "key Escape");
            GameObject panel = UIManager.Instance.GetPanel(UIType.QuitGame);
            Assert.Same(h.Find("CanvasUI2"), panel.transform.parent.gameObject);
            Assert.True(splash.quitNativeDialogShowing);
            Assert.Equal("ShowNative", SDKAgent.LastCall);
            // Content alpha below half right after opening shows the fade has only begun.
            Assert.True(panel.transform.Find("Content").GetComponent<CanvasGroup>().alpha < 0.5f);

            // The dialog fades in; a second back press while it is open asks nothing.
            h.Run("wait 0.5", "key Escape");
            Assert.True(panel.transform.Find("Content").GetComponent<CanvasGroup>().alpha >= 1);
            // The backdrop's alpha is 152/255, compared to one decimal place.
            Assert.Equal(152f / 255, panel.GetComponent<Image>().color.a, 1);
            Assert.Equal("ShowNative", SDKAgent.LastCall);

            h.Run("click CanvasUI2/\"PanelQuitGame(Clone)\"/Content/ButtonClose");
            // Unity's overloaded == treats a destroyed object as null, so this proves the dialog
            // was destroyed, not only hidden.
            Assert.True(panel == null);
            Assert.Null(UIManager.Instance.GetPanel(UIType.QuitGame));
            Assert.False(splash.quitNativeDialogShowing);
            Assert.Equal("HideNative", SDKAgent.LastCall);
            Assert.Equal("Splash", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            h.Run("key Escape");
            Assert.NotNull(UIManager.Instance.GetPanel(UIType.QuitGame));
            Assert.False(Engine.QuitRequested);
            h.Run("click CanvasUI2/\"PanelQuitGame(Clone)\"/Content/ButtonQuit");
            Assert.True(Engine.QuitRequested);
        }
    }
}
