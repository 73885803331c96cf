using System.Linq;
using Xunit;

// What the special pieces and blockers do once they are hit, on the small levels of
// tests/Fixtures/Play (cells numbered row by row from the top left).
public class PieceTests
{
    [Fact]
    public void AColumnBreaker_ClearsItsWholeColumn_OnABoardTallerThanWide()
    {
        using (GameHarness h = new GameHarness())
        {
            // Six rows of five: the column breaker on the bottom row is swapped into a line of
            // its colour, and its beam reaches the top row, five cells away.
            Board board = PlayLevel.Start(h, 20, fixtures: "Play");
            Assert.Equal(ItemType.Cookie1ColumnBreaker, board.nodes[28].item.type);
            Item[] column = Enumerable.Range(0, 5).Select(r => board.nodes[r * 5 + 2].item).ToArray();
            PlayLevel.Swipe(h, 28, 27);
            h.Run("wait 1.5");
            Assert.All(column, item => Assert.True(item == null));
        }
    }

    [Fact]
    public void AnLOfOneColour_IsFoundWholeFromItsCorner()
    {
        using (GameHarness h = new GameHarness())
        {
            // The level starts with a row of three and a column of three meeting at the bottom
            // left; before the first clearing, the corner's search returns all five.
            Board board = PlayLevel.Start(h, 21, wait: 0.1f, fixtures: "Play");
            Assert.Equal(new[] { 10, 15, 20, 21, 22 }, board.nodes[20].FindMatches().Select(item => item.node.OrderOnBoard()).OrderBy(n => n));
        }
    }
}
