using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Starts a level in the Play scene and plays it through typed commands.
public static class PlayLevel
{
    // Loads a level the way the level info panel does, then the Play scene, and lets the goal
    // popup play. Levels come from tests/Fixtures/<fixtures>/Levels.
    public static Board Start(GameHarness h, int level, string fixtures = "Play", int progress = 1)
    {
        // A level is picked on the map, never under a running board.
        if (Object.FindObjectOfType<Board>() != null)
        {
            SceneManager.LoadScene("LevelSelect");
            Engine.Step();
        }
        string resources = Engine.ResourcesPath;
        Engine.ResourcesPath = Path.Combine(Engine.RootPath, "tests", "Fixtures", fixtures);
        try
        {
            LevelLoader.Instance.LoadLevel(level);
        }
        finally
        {
            Engine.ResourcesPath = resources;
        }
        GameDataManager.Instance.LevelProgress = progress;
        UnityEngine.Random.InitState(7);
        SceneManager.LoadScene("Play");
        h.Run("wait 2.5");
        return Object.FindObjectOfType<Board>();
    }

    // Runs frames until the condition holds, for at most the given time.
    public static void WaitFor(GameHarness h, System.Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 0.25f)
        {
            h.Run("wait 0.25");
        }
        Assert.True(done());
    }

    public static void Swipe(GameHarness h, int from, int to) => h.Run("swipe Board/\"Node " + from + "\" Board/\"Node " + to + "\"");
}

// Playing a level: the swipes, the cascade, the specials, the goals and the end of the level, on
// small levels from tests/Fixtures/Play (a fixed 5x5 layout each; the refill comes from the seed).
public class PlayTests
{
    static string Text(GameHarness h, string path) => h.Find<Text>(path).text;

    static int Goal(GameHarness h, int index) => int.Parse(h.Find("Canvas/Target/ItemContainer").transform.GetChild(index).Find("Text").GetComponent<Text>().text);

    [Fact]
    public void AWinningSwipe_ClearsTheGoal_AndTheBonusTimeEndsOnTheWinPanelWithItsCoins()
    {
        using (GameHarness h = new GameHarness())
        {
            Board board = PlayLevel.Start(h, 1);
            Assert.Equal("3", Text(h, "Canvas/Top/Moves/Text"));
            Assert.Equal(3, Goal(h, 0));

            // Row 5 becomes three of the goal's colour.
            PlayLevel.Swipe(h, 22, 23);
            h.Run("wait 1");
            Assert.Equal("2", Text(h, "Canvas/Top/Moves/Text"));
            Assert.Equal(0, LevelLoader.Instance.gameTargetData[0].amount);

            // Once the pieces have flown to it the goal is ticked, and the two moves left turn
            // into specials that fire, each sending a coin to the top bar.
            PlayLevel.WaitFor(h, () => board.state == GameState.BonusTime, 3);
            Assert.True(h.Find("Canvas/Target/ItemContainer").transform.GetChild(0).Find("Image").gameObject.activeSelf);
            Assert.Contains("image=word_complete", h.Run("show Canvas/TipWord"));
            PlayLevel.WaitFor(h, () => h.Find("Canvas/PanelWin/Content/ButtonQuit") != null, 15);
            Assert.Equal(GameState.GameWin, board.state);
            Assert.Equal(0, board.MoveLeft);
            Assert.True(board.topUI.CointCount >= 12);
            Assert.Equal(board.topUI.CointCount.ToString(), Text(h, "Canvas/Top/Coin/Text"));
            Assert.Equal(board.topUI.CointCount.ToString(), Text(h, "Canvas/PanelWin/Content/Coin/Text"));
        }
    }

    [Fact]
    public void ShortcutKeys_AddFiveMoves_Shuffle_AndFillTheEnergyBar()
    {
        using (GameHarness h = new GameHarness())
        {
            Board board = PlayLevel.Start(h, 5);
            PlayLevel.Swipe(h, 22, 23);
            h.Run("wait 2", "key UpArrow");
            Assert.Equal(14, board.MoveLeft);
            Assert.Equal("14", Text(h, "Canvas/Top/Moves/Text"));

            Item[] before = board.GetListItem().ToArray();
            string word = h.Run("key R", "wait 1", "show Canvas/TipWord");
            Assert.Contains("image=word_shuffing", word);
            h.Run("wait 3");
            Assert.NotEqual(before, board.GetListItem().ToArray());
            Assert.Equal(GameState.None, board.state);

            // A full bar turns a piece into a rainbow.
            Assert.DoesNotContain(board.GetListItem(), i => i != null && i.IsCookieRainbow());
            h.Run("key Space", "wait 3");
            Assert.Single(board.GetListItem(), i => i != null && i.IsCookieRainbow());
        }
    }
}
