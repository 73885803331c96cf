using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SplashTests
{
    [Fact]
    public void Splash_PreloadsShowsTheStartButtonAndATapOpensTheMap()
    {
        using (GameHarness h = new GameHarness())
        {
            // The first frame loads everything: a tap in it comes before the load ends and is ignored.
            h.Run("tap Canvas");
            Assert.Equal("Splash", SceneManager.GetActiveScene().name);
            Assert.True(GameDataManager.Instance.loadedResources);
            Assert.Equal(7, SpriteSpineManager.Instance.GetComponentsInChildren<SpinePoolObject>(true).Length);

            string screen = h.Run("wait 2", "show Canvas");
            Assert.Contains("progressBar fill=1.00", screen);
            Assert.Contains("btnStart button", screen);
            Assert.DoesNotContain("loadBar", screen);
            Assert.True(h.Find("Canvas/Panel/btnStart/Text").GetComponent<Text>().color.a < 1);

            // A tap on a switch is left to the switch.
            h.Run("click Canvas/Panel/TopBar/ButtonSoundOn", "click Canvas/Panel/TopBar/ButtonSoundOn");
            Assert.Equal("Splash", SceneManager.GetActiveScene().name);

            h.Run("tap Canvas");
            Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);

            // Back on the splash the loading is not done again, and the start button starts the game.
            h.Run("click Canvas/Top/ButtonReturn", "wait 0.1");
            Assert.Equal("Splash", SceneManager.GetActiveScene().name);
            Assert.NotNull(h.Find("Canvas/Panel/btnStart"));
            Assert.Single(Engine.Roots, go => go.name == "UIManager");
            h.Run("click Canvas/Panel/btnStart");
            Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void MusicAndSoundSwitches_AreSavedAcrossARestart()
    {
        using (GameHarness h = new GameHarness())
        {
            AudioSource music = AudioManager.Instance.GetComponent<AudioSource>();
            Assert.Contains("ButtonMusicOn button image=music_on", h.Run("show Canvas/Panel/TopBar"));

            string bar = h.Run("click Canvas/Panel/TopBar/ButtonMusicOn", "click Canvas/Panel/TopBar/ButtonSoundOn", "show Canvas/Panel/TopBar");
            Assert.True(AudioManager.Instance.BgmOff && AudioManager.Instance.SoundOff && music.mute);
            Assert.Contains("ButtonMusicOn button image=music_off", bar);
            Assert.Contains("ButtonSoundOn button image=sound_off", bar);

            h.Restart();
            bar = h.Run("show Canvas/Panel/TopBar");
            Assert.True(AudioManager.Instance.BgmOff && AudioManager.Instance.SoundOff);
            Assert.True(AudioManager.Instance.GetComponent<AudioSource>().mute);
            Assert.Contains("ButtonMusicOn button image=music_off", bar);
            // Showing the saved state adds no second set of pointer handlers (one click sound a press).
            Assert.Single(h.Find<UUIEventListener>("Canvas/Panel/TopBar/ButtonMusicOn").OnPointDownEvent.GetInvocationList());

            // Turned on again, the switch shows it.
            bar = h.Run("click Canvas/Panel/TopBar/ButtonMusicOn", "show Canvas/Panel/TopBar");
            Assert.False(AudioManager.Instance.BgmOff);
            Assert.Contains("ButtonMusicOn button image=music_on", bar);
        }
    }
}
