using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// What the play tests share: a level started as the level info panel starts it, the swipes a
// player makes on the board, and the goals the target bar shows.
public static class PlayLevel
{
    public static Board Board => Object.FindObjectOfType<Board>();

    // Loads a level the way the level info panel does, then the Play scene, and lets the goal
    // popup play. Levels come from Resources, or from tests/Fixtures/<fixtures>/Levels.
    public static Board Start(GameHarness h, int level, int progress = 1, float wait = 3, string fixtures = null)
    {
        // A level is picked on the map, never under a running board.
        if (Board != null)
        {
            SceneManager.LoadScene("LevelSelect");
            Engine.Step();
        }
        LoadLevel(LevelLoader.Instance, level, fixtures);
        GameDataManager.Instance.LevelProgress = progress;
        UnityEngine.Random.InitState(7);
        SceneManager.LoadScene("Play");
        h.Run("wait " + wait.ToString(CultureInfo.InvariantCulture));
        return Board;
    }

    public static void LoadLevel(LevelLoader loader, int level, string fixtures)
    {
        string resources = Engine.ResourcesPath;
        if (fixtures != null)
        {
            Engine.ResourcesPath = System.IO.Path.Combine(Engine.RootPath, "tests", "Fixtures", fixtures);
        }
        try
        {
            loader.LoadLevel(level);
        }
        finally
        {
            Engine.ResourcesPath = resources;
        }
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

    public static string Path(Node node) => "Board/\"" + node.name + "\"";

    // Swipes a pair of neighbours whose swap makes a line of three (of the first goal's colour
    // where there is one), once the board has settled.
    public static void SwipeMatch(GameHarness h)
    {
        Settle(h);
        (Node a, Node b) = FindSwap(Board, LevelLoader.Instance.gameTargetData[0].color);
        h.Run("swipe " + Path(a) + " " + Path(b), "wait 1");
        Settle(h);
    }

    public static void Settle(GameHarness h)
    {
        for (int i = 0; i < 20 && Board.nodes.Exists(n => n.item == null || n.item.dropping || n.item.destroying || n.item.swapping); i++)
        {
            h.Run("wait 0.25");
        }
    }

    public static (Node, Node) FindSwap(Board board, int color)
    {
        (Node, Node) any = (null, null);
        for (int i = 0; i < LevelLoader.Instance.row; i++)
        {
            for (int j = 0; j < LevelLoader.Instance.column; j++)
            {
                Node a = board.GetNode(i, j);
                foreach (Node b in new[] { board.GetNode(i, j + 1), board.GetNode(i + 1, j) })
                {
                    if (!Swappable(a) || !Swappable(b) || a.item.color == b.item.color)
                    {
                        continue;
                    }
                    bool ab = Makes(board, b, a.item.color, a), ba = Makes(board, a, b.item.color, b);
                    if ((ab && a.item.color == color) || (ba && b.item.color == color))
                    {
                        return (a, b);
                    }
                    if ((ab || ba) && any.Item1 == null)
                    {
                        any = (a, b);
                    }
                }
            }
        }
        return any;
    }

    static bool Swappable(Node n) => n != null && n.item != null && n.item.Movable() && n.item.Matchable();

    // Would `color` moved onto `at` (leaving `from`) line up three?
    static bool Makes(Board board, Node at, int color, Node from)
    {
        int Run(int di, int dj)
        {
            int n = 0;
            for (Node x = board.GetNode(at.i + di, at.j + dj); x != null && x != from && x.item != null && x.item.Matchable() && x.item.color == color; x = board.GetNode(x.i + di, x.j + dj))
            {
                n++;
            }
            return n;
        }
        return Run(0, 1) + Run(0, -1) >= 2 || Run(1, 0) + Run(-1, 0) >= 2;
    }

    static Transform GoalItem(GameHarness h, int index) => h.Find("Canvas/Target/ItemContainer").transform.GetChild(index);

    public static string Goal(GameHarness h, int index) => GoalItem(h, index).Find("Text").GetComponent<UnityEngine.UI.Text>().text;

    // A goal met shows its tick.
    public static bool Met(GameHarness h, int index) => GoalItem(h, index).Find("Image").gameObject.activeSelf;
}
