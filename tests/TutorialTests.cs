/*
 * These tests check the newbie help and the goal popup. On level 1 at progress 1, the help appears
 * between 2.5 and 2.7 seconds and lights its help cells. Matching swaps elsewhere are ignored
 * without spending a move, and the guided swipe plays and closes the help. The help is skipped
 * when the level is not the newest. Level 7 guides the hammer onto a marked monster. The goal
 * popup shows each goal once, and the top bar places four goals left to right in goal order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    const string Help = "Canvas/PanelNewbieHelp/Content";

    [Fact]
    public void Level1Help_ShowsAt2_6s_IgnoresOtherSwipes_AndTheGuidedSwipePlaysAndClosesIt()
    {
        using GameHarness game = new GameHarness();
        // The arguments are level, progress and a wait of 2.5 seconds, so the next check falls
        // just before the help appears.
        Board board = PlayLevel.Start(game, 1, 1, 2.5f);
        Assert.Null(game.Find(Help));
        game.Run("wait 0.2");
        Assert.Contains("ImageHelp image=help_swap", game.Run("show " + Help));
        // Each of the four help cells gets a HelpLight child.
        foreach (int open in new[] { 17, 23, 24, 31 })
        {
            Assert.NotNull(game.Find("Board/\"Node " + open + "\"/HelpLight"));
        }

        // A matching swap away from the help points does nothing.
        (Node a, Node b) = PlayLevel.FindSwap(board, 0);
        // Help points are stored as Vector2(i, j) cells, so this confirms the found swap lands
        // outside them.
        Assert.DoesNotContain(new Vector2(b.i, b.j), LevelLoader.Instance.helpPointsList);
        game.Run("swipe " + PlayLevel.Path(a) + " " + PlayLevel.Path(b), "wait 1");
        // The ignored swap spends no move; MoveLeft stays at 20.
        Assert.Equal(20, board.MoveLeft);
        Assert.NotNull(game.Find(Help));

        game.Run("swipe Board/\"Node 23\" Board/\"Node 24\"", "wait 1");
        Assert.Equal(19, board.MoveLeft);
        Assert.Null(game.Find(Help));
        Assert.Null(game.Find("Board/\"Node 23\"/HelpLight"));
        // With the help closed, an ordinary matching swipe plays and spends a move.
        PlayLevel.SwipeMatch(game);
        Assert.Equal(18, board.MoveLeft);
    }

    [Fact]
    public void HelpShowsOnlyOnTheNewestLevel()
    {
        using GameHarness game = new GameHarness();
        // Level 1 at progress 2 is not the newest level, so no help appears.
        PlayLevel.Start(game, 1, 2);
        Assert.Null(game.Find(Help));
    }

    [Fact]
    public void Level7Help_AsksForTheHammer_ThenItsTapOnTheMarkedCell()
    {
        using GameHarness game = new GameHarness();
        Board board = PlayLevel.Start(game, 7, 7);
        Booster booster = Object.FindObjectOfType<Booster>();
        Assert.Contains("ImageHelp image=help_hammer", game.Run("show " + Help));
        // inHelp stays set until the hammer button is pressed.
        Assert.True(booster.inHelp);

        game.Run("click Canvas/Booster/ItemHammer/Content/ButtonBooster");
        Assert.True(Object.FindObjectOfType<UINewbieHelp>().clickedMagic);
        Assert.False(booster.inHelp);
        Assert.Equal(BoosterType.SingleDestroy, booster.boosterType);
        // Cell (6, 4) is the marked one and holds a monster.
        Node marked = board.GetNode(6, 4);
        Assert.NotNull(marked.transform.Find("HelpLight"));
        Item monster = marked.item;
        Assert.True(monster.IsMonster());

        game.Run("tap " + PlayLevel.Path(marked), "wait 2");
        Assert.True(monster == null);
        Assert.Null(game.Find(Help));
        // Using the hammer leaves the single booster count at 2.
        Assert.Equal(2, GameDataManager.Instance.SingleBoosterCount);
    }

    [Fact]
    public void TheGoalPopup_ShownAgain_DropsInWithEachGoalOnce_AndFourGoalsFlyToSlotsLeftToRight()
    {
        using GameHarness game = new GameHarness();
        // The fixture level with four goals: stone, lock, oil and jelly.
        Board board = PlayLevel.Start(game, 6, fixtures: "Play");
        UIPopupTarget popup = board.popupTargetUI;
        popup.Show();
        game.Run("wait 1.3");
        // After 1.3 seconds the content has reached endPosTrans, compared to one decimal.
        Assert.Equal(popup.endPosTrans.position.x, popup.content.transform.position.x, 1);
        Assert.Equal(popup.endPosTrans.position.y, popup.content.transform.position.y, 1);
        Assert.Equal(4, popup.targetContainer.transform.childCount);

        List<GameTarget> goals = LevelLoader.Instance.gameTargetData;
        // Both overloads of GetTargetPosition must give strictly rising x in goal order.
        float[] byType = goals.ConvertAll(g => board.targetUI.GetTargetPosition(g.type).x).ToArray();
        float[] byColour = goals.ConvertAll(g => board.targetUI.GetTargetPosition(g.type, g.color).x).ToArray();
        foreach (float[] x in new[] { byType, byColour })
        {
            Assert.True(x[0] < x[1] && x[1] < x[2] && x[2] < x[3], string.Join(" ", x));
        }
    }
}
