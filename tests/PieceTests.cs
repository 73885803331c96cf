using System.Linq;
using UnityEngine;
using Xunit;

// What the special pieces and blockers do once they are hit, on the small levels of
// tests/Fixtures/Play (cells numbered row by row from the top left).
public class PieceTests
{
    static Item ItemAt(Board board, int node) => board.nodes[node].item;

    [Fact]
    public void AColumnBreaker_ClearsItsWholeColumn_OnABoardTallerThanWide()
    {
        using (GameHarness h = new GameHarness())
        {
            // Six rows of five: the column breaker on the bottom row is swapped into a line of
            // its colour, and its beam reaches the top row, five cells away.
            Board board = PlayLevel.Start(h, 20, fixtures: "Play");
            Assert.Equal(ItemType.Cookie1ColumnBreaker, ItemAt(board, 28).type);
            Item[] column = Enumerable.Range(0, 5).Select(r => ItemAt(board, r * 5 + 2)).ToArray();
            PlayLevel.Swipe(h, 28, 27);
            h.Run("wait 1.5");
            Assert.All(column, item => Assert.True(item == null));
        }
    }
}
