/*
 * Checks the pause panel: it opens from the pause button or Escape, closes back to play, and Retry
 * reopens the level's info on the map; Home goes to the map, and music switched off there stays
 * off on the splash and in the next pause panel; once the level is decided, or its goals are met,
 * Home and Retry do nothing. Each test starts a bundled level through PlayLevel.Start.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PauseTests
{
    const string Panel = "Canvas/PanelPause";
    /// <summary>
    /// The level info panel is a clone under a second canvas, not under Canvas.
    /// </summary>
    const string LevelInfo = "CanvasUI2/PanelLevelInfo(Clone)/Content/";

    [Fact]
    public void Pause_ClosesBackToPlay_EscapeOpensIt_AndRetryReopensTheLevelOnTheMap()
    {
        using GameHarness game = new GameHarness();
        Board board = PlayLevel.Start(game, 1, 2);
        game.Run("click Canvas/Top/ButtonPause", "wait 1");
        Assert.NotNull(game.Find(Panel + "/Content/ButtonRetry"));
        // Opening pause records an interstitial request for the pause page.
        Assert.Equal("ShowInterstitial page_pause", SDKAgent.LastCall);

        game.Run("click " + Panel + "/Content/ButtonClose", "wait 1");
        Assert.Null(game.Find(Panel));
        PlayLevel.SwipeMatch(game);
        // Level 1 starts with 20 moves, and the one swipe leaves 19.
        Assert.Equal(19, board.MoveLeft);

        game.Run("key Escape", "wait 1");
        Assert.NotNull(game.Find(Panel));
        game.Run("click " + Panel + "/Content/ButtonRetry", "wait 1");
        Assert.NotNull(Object.FindObjectOfType<UISelectLevel>());
        Assert.Equal("1", game.Find<Text>(LevelInfo + "Text").text);
    }

    [Fact]
    public void Home_GoesToTheMap_AndTheMusicSwitchedOffThereShowsOffOnTheSplash()
    {
        using GameHarness game = new GameHarness();
        PlayLevel.Start(game, 1, 2, 0.5f);
        // The bottom bar's pause button opens the same panel as the top one.
        game.Run("click Canvas/Bottom/Content/ButtonPause", "wait 1", "click " + Panel + "/Content/ButtonMusicOn");
        Assert.True(AudioManager.Instance.BgmOff);
        Assert.Equal("music_off", game.Find<Image>(Panel + "/Content/ButtonMusicOn").sprite.name);

        game.Run("click " + Panel + "/Content/ButtonHome", "wait 2");
        Assert.NotNull(Object.FindObjectOfType<UISelectLevel>());
        Assert.Null(UIManager.Instance.GetPanel(UIType.LevelInfo));
        // The first Return goes from the pages to the group list, the second to the splash, which
        // shows the saved music setting.
        game.Run("click Canvas/Top/ButtonReturn", "click Canvas/Top/ButtonReturn", "wait 0.5");
        Assert.Equal("music_off", game.Find<Image>("Canvas/Panel/TopBar/ButtonMusicOn").sprite.name);

        // The next pause panel shows the saved state from the start.
        PlayLevel.Start(game, 1, 2, 0.5f);
        game.Run("key Escape", "wait 0.5");
        Assert.Equal("music_off", game.Find<Image>(Panel + "/Content/ButtonMusicOn").sprite.name);
    }

    [Fact]
    public void HomeAndRetry_DoNothingOnceTheLevelIsDecided()
    {
        using GameHarness game = new GameHarness();
        Board board = PlayLevel.Start(game, 1, 2, 0.5f);
        game.Run("click Canvas/Top/ButtonPause", "wait 1");
        // In each decided state, both buttons are pressed and the board must still exist
        // afterwards.
        foreach (GameState decided in new[] { GameState.GameWin, GameState.GameFailed, GameState.BonusTime })
        {
            board.state = decided;
            game.Run("click " + Panel + "/Content/ButtonHome", "click " + Panel + "/Content/ButtonRetry", "wait 1.5");
            Assert.NotNull(PlayLevel.Board);
        }

        // Goals met but the level not yet over: still nothing.
        board.state = GameState.None;
        // Zeroing every goal's amount meets the goals without changing the board state.
        LevelLoader.Instance.gameTargetData.ForEach(target => target.amount = 0);
        game.Run("click " + Panel + "/Content/ButtonHome", "wait 1.5");
        Assert.NotNull(PlayLevel.Board);
    }
}
