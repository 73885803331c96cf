/*
 * Searches the board for a move to suggest and reports it through the shared hintItems list. Each
 * of the three searches appends the items of the move it finds and returns true, or returns false
 * with the list cleared. GetHintByColor looks for a swap that lines up three items of one color.
 * GetHintByRainbow looks for a rainbow breaker that can be swapped with a neighbor, and
 * GetHintByColRowBomb for one bomb or row/column breaker. None of them clears hintItems on entry,
 * so each expects it to start empty. FindMatches starts the coroutine that destroys matches,
 * unless a breaker effect is running.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public partial class Board : MonoBehaviour
{
    /// <summary>
    /// Tries every color against every movable item and returns at the first swap that would
    /// complete a line of three in that color. On success, hintItems holds the items that make the
    /// line. Each pattern block runs three CheckHintNode probes, and the move counts only if the
    /// list then holds exactly 3 items. A bar flag between the swapped pair blocks the move, and so
    /// does movableOil on either item.
    /// </summary>
    private bool GetHintByColor() {
        int maxRow = LevelLoader.Instance.row;
        int maxCol = LevelLoader.Instance.column;

        Node selfNode = null;
        Node neighbor = null;
        // Color is the outer loop, so any valid move in color 0 is returned before a move in color
        // 1 is considered. The six colors are fixed here rather than read from the level.
        for (int colorIndex = 0; colorIndex < 6; colorIndex++) {
            for (int col = 0; col < maxCol; col++) {
                for (int row = 0; row < maxRow; row++) {
                    selfNode = GetNode(row, col);
                    if (selfNode == null) {
                        continue;
                    }

                    // The item at this node is the one that would be swapped away, so empty nodes
                    // and unmovable items cannot start a hint.
                    if (selfNode.item == null || !selfNode.item.Movable()) {
                        continue;
                    }

                    // Tests a vertical swap with the neighbor at row+1 that completes a horizontal
                    // line. For example, if (row+1,col), (row,col-1) and (row,col-2) all hold the
                    // color, swapping brings that item into (row,col) and gives three in a row.
                    CheckHintNode(GetNode(row + 1, col), colorIndex, true);
                    CheckHintNode(GetNode(row, col - 1), colorIndex, false);
                    CheckHintNode(GetNode(row, col - 2), colorIndex, false);
                    if (hintItems.Count == 3) {
                        if (!GetNode(row + 1, col).topBar && selfNode.item.movableOil == null && GetNode(row + 1, col).item.movableOil == null) {
                            return true;
                        }
                    }
                    // The list is cleared after every pattern so that items from a failed probe
                    // never count toward the next pattern's total of 3.
                    hintItems.Clear();

                    CheckHintNode(GetNode(row - 1, col), colorIndex, true);
                    CheckHintNode(GetNode(row, col - 1), colorIndex, false);
                    CheckHintNode(GetNode(row, col - 2), colorIndex, false);
                    if (hintItems.Count == 3) {
                        if (!GetNode(row - 1, col).bottomBar && selfNode.item.movableOil == null && GetNode(row - 1, col).item.movableOil == null) {
                            return true;
                        }
                    }
                    hintItems.Clear();

                    CheckHintNode(GetNode(row + 1, col), colorIndex, true);
                    CheckHintNode(GetNode(row, col + 1), colorIndex, false);
                    CheckHintNode(GetNode(row, col + 2), colorIndex, false);
                    if (hintItems.Count == 3) {
                        if (!GetNode(row + 1, col).topBar && selfNode.item.movableOil == null && GetNode(row + 1, col).item.movableOil == null) {
                            return true;
                        }
                    }
                    hintItems.Clear();

                    CheckHintNode(GetNode(row - 1, col), colorIndex, true);
                    CheckHintNode(GetNode(row, col + 1), colorIndex, false);
                    CheckHintNode(GetNode(row, col + 2), colorIndex, false);
                    if (hintItems.Count == 3) {
                        if (!GetNode(row - 1, col).bottomBar && selfNode.item.movableOil == null && GetNode(row - 1, col).item.movableOil == null) {
                            return true;
                        }
                    }
                    hintItems.Clear();

                    // These four blocks mirror the first four. The swap is horizontal with the
                    // column neighbor, and the line it completes runs vertically through
                    // (row,col). The bar flag checked is the one on this node's side facing that
                    // neighbor.
                    CheckHintNode(GetNode(row, col + 1), colorIndex, true);
                    CheckHintNode(GetNode(row - 1, col), colorIndex, false);
                    CheckHintNode(GetNode(row - 2, col), colorIndex, false);
                    if (hintItems.Count == 3) {
                        if (!GetNode(row, col).rightBar && selfNode.item.movableOil == null && GetNode(row, col + 1).item.movableOil == null) {
                            return true;
                        }
                    }
                    hintItems.Clear();

                    CheckHintNode(GetNode(row, col + 1), colorIndex, true);
                    CheckHintNode(GetNode(row + 1, col), colorIndex, false);
                    CheckHintNode(GetNode(row + 2, col), colorIndex, false);
                    if (hintItems.Count == 3) {
                        if (!GetNode(row, col).rightBar && selfNode.item.movableOil == null && GetNode(row, col + 1).item.movableOil == null) {
                            return true;
                        }
                    }
                    hintItems.Clear();

                    CheckHintNode(GetNode(row, col - 1), colorIndex, true);
                    CheckHintNode(GetNode(row - 1, col), colorIndex, false);
                    CheckHintNode(GetNode(row - 2, col), colorIndex, false);
                    if (hintItems.Count == 3) {
                        if (!GetNode(row, col).leftBar && selfNode.item.movableOil == null && GetNode(row, col - 1).item.movableOil == null) {
                            return true;
                        }
                    }
                    hintItems.Clear();

                    CheckHintNode(GetNode(row, col - 1), colorIndex, true);
                    CheckHintNode(GetNode(row + 1, col), colorIndex, false);
                    CheckHintNode(GetNode(row + 2, col), colorIndex, false);
                    if (hintItems.Count == 3) {
                        if (!GetNode(row, col).leftBar && selfNode.item.movableOil == null && GetNode(row, col - 1).item.movableOil == null) {
                            return true;
                        }
                    }
                    hintItems.Clear();

                    // The swapped-in item lands between two runs, as in col-1 moving into col to
                    // join col+1 and col+2. This covers lines that extend only to the side away
                    // from the neighbor.
                    CheckHintNode(GetNode(row, col - 1), colorIndex, true);
                    CheckHintNode(GetNode(row, col + 1), colorIndex, false);
                    CheckHintNode(GetNode(row, col + 2), colorIndex, false);
                    if (hintItems.Count == 3) {
                        if (!GetNode(row, col).leftBar && selfNode.item.movableOil == null &&GetNode(row, col - 1).item.movableOil == null) {
                            return true;
                        }
                    }
                    hintItems.Clear();

                    CheckHintNode(GetNode(row, col + 1), colorIndex, true);
                    CheckHintNode(GetNode(row, col - 1), colorIndex, false);
                    CheckHintNode(GetNode(row, col - 2), colorIndex, false);
                    if (hintItems.Count == 3) {
                        if (!GetNode(row, col).rightBar && selfNode.item.movableOil == null && GetNode(row, col + 1).item.movableOil == null) {
                            return true;
                        }
                    }
                    hintItems.Clear();

                    // The same shape along the column: the neighbor at row-1 moves into (row,col)
                    // and joins (row+1,col) and (row+2,col). Here the bar checked is on this node
                    // rather than on the neighbor.
                    CheckHintNode(GetNode(row - 1, col), colorIndex, true);
                    CheckHintNode(GetNode(row + 1, col), colorIndex, false);
                    CheckHintNode(GetNode(row + 2, col), colorIndex, false);
                    if (hintItems.Count == 3) {
                        if (!GetNode(row, col).topBar && selfNode.item.movableOil == null && GetNode(row - 1, col).item.movableOil == null) {
                            return true;
                        }
                    }
                    hintItems.Clear();

                    CheckHintNode(GetNode(row + 1, col), colorIndex, true);
                    CheckHintNode(GetNode(row - 1, col), colorIndex, false);
                    CheckHintNode(GetNode(row - 2, col), colorIndex, false);
                    if (hintItems.Count == 3) {
                        if (!GetNode(row, col).bottomBar && selfNode.item.movableOil == null && GetNode(row + 1, col).item.movableOil == null) {
                            return true;
                        }
                    }
                    hintItems.Clear();

                    // Last case: the neighbors themselves surround this node. Their counts per
                    // axis show which neighbor must move in so the other two form the line through
                    // this node.
                    int horizontalCount = 0;
                    int verticalCount = 0;
                    neighbor = null;
                    neighbor = selfNode.leftNeighbor();
                    // Left and right are added before top and bottom. Later code depends on this
                    // order to pick the swapped item by its index.
                    if (neighbor != null && !GetNode(row, col).leftBar && neighbor.item != null && neighbor.item.Matchable() && neighbor.item.color == colorIndex && selfNode.item.movableOil == null && neighbor.item.movableOil == null) {
                        hintItems.Add(neighbor.item);
                        horizontalCount++;
                    }
                    neighbor = selfNode.RightNeighbor();
                    if (neighbor != null && !GetNode(row, col).rightBar && neighbor.item != null && neighbor.item.Matchable() && neighbor.item.color == colorIndex && selfNode.item.movableOil == null && neighbor.item.movableOil == null) {
                        hintItems.Add(neighbor.item);
                        horizontalCount++;
                    }
                    neighbor = selfNode.TopNeighbor();
                    if (neighbor != null && !GetNode(row, col).topBar && neighbor.item != null && neighbor.item.Matchable() && neighbor.item.color == colorIndex && selfNode.item.movableOil == null && neighbor.item.movableOil == null) {
                        hintItems.Add(neighbor.item);
                        verticalCount++;
                    }
                    neighbor = selfNode.BottomNeighbor();
                    if (neighbor != null && !GetNode(row, col).bottomBar && neighbor.item != null && neighbor.item.Matchable() && neighbor.item.color == colorIndex && selfNode.item.movableOil == null && neighbor.item.movableOil == null) {
                        hintItems.Add(neighbor.item);
                        verticalCount++;
                    }
                    // With three matches, one axis has two and the other has one. If top and
                    // bottom match plus the left neighbor, the list is [left, top, bottom], and
                    // index 0 is the item that must move in. If left and right match plus top, the
                    // list is [left, right, top], and index 2 moves in. If that item cannot move,
                    // the list is dropped.
                    if (hintItems.Count == 3) {
                        if (verticalCount > horizontalCount && hintItems[0].node.item != null && hintItems[0].node.item.Movable()) {
                            return true;
                        }
                        else if (verticalCount < horizontalCount && hintItems[2].node.item != null && hintItems[2].node.item.Movable()) {
                            return true;
                        }
                        else {
                            hintItems.Clear();
                        }
                    }
                    else if (hintItems.Count == 4) {
                        // All four neighbors match, in the order [left, right, top, bottom]. The
                        // first movable one is kept as the mover, and the neighbor opposite it is
                        // removed so three items remain. For example, if left is movable, right at
                        // index 1 is removed, leaving [left, top, bottom]. If only bottom is
                        // movable, top at index 2 is removed.
                        if (hintItems[0].node.item.Movable()) {
                            hintItems.RemoveAt(1);
                            return true;
                        }
                        else if (hintItems[1].node.item.Movable()) {
                            hintItems.RemoveAt(0);
                            return true;
                        }
                        else if (hintItems[2].node.item.Movable()) {
                            hintItems.RemoveAt(3);
                            return true;
                        }
                        else if (hintItems[3].node.item.Movable()) {
                            hintItems.RemoveAt(2);
                            return true;
                        }
                        else {
                            hintItems.Clear();
                        }
                    }
                    else {
                        // Fewer than three matching neighbors cannot form a line through this
                        // node.
                        hintItems.Clear();
                    }
                    
                }
            }
        }
        // Every path that reaches here has cleared the list, so a false result leaves hintItems
        // empty.
        return false;
    }
    /// <summary>
    /// Returns the first movable rainbow breaker that has an acceptable neighbor, with hintItems
    /// set to [breaker, neighbor]. A neighbor qualifies if it is movable, is matchable or is itself
    /// a rainbow breaker, and passes CanSwap.
    /// </summary>
    private bool GetHintByRainbow() {
        int total = nodes.Count;

        Node node = null;
        Node leftN = null;
        Node rightN = null;
        Node topN = null;
        Node bottomN = null;
        for (int ni = 0; ni < nodes.Count; ni++) {
            node = nodes[ni];
            if (node == null || node.item == null || !node.item.Movable() || !node.item.IsRainbowBreaker()) {
                continue;
            }

            // Neighbors are tried in the order left, top, right, bottom, and the first that
            // qualifies is the one hinted.
            leftN = node.leftNeighbor();
            if (leftN != null && leftN.item != null && leftN.item.Movable()) {
                if (leftN.item.Matchable() || leftN.item.IsRainbowBreaker()) {
                    // The neighbor filters above only narrow the candidates. CanSwap decides
                    // whether the pair is actually returned.
                    if (CanSwap(node.item, leftN.item)) {
                        hintItems.Add(node.item);
                        hintItems.Add(leftN.item);
                        return true;
                    }
                }
            }
            topN = node.TopNeighbor();
            if (topN != null && topN.item != null && topN.item.Movable()) {
                if (topN.item.Matchable() || topN.item.IsRainbowBreaker()) {
                    if (CanSwap(node.item, topN.item)) {
                        hintItems.Add(node.item);
                        hintItems.Add(topN.item);
                        return true;
                    }
                }
            }
            rightN = node.RightNeighbor();
            if (rightN != null && rightN.item != null && rightN.item.Movable()) {
                if (rightN.item.Matchable() || rightN.item.IsRainbowBreaker()) {
                    if (CanSwap(node.item, rightN.item)) {
                        hintItems.Add(node.item);
                        hintItems.Add(rightN.item);
                        return true;
                    }
                }
            }
            bottomN = node.BottomNeighbor();
            if (bottomN != null && bottomN.item != null && bottomN.item.Movable()) {
                if (bottomN.item.Matchable() || bottomN.item.IsRainbowBreaker()) {
                    if (CanSwap(node.item, bottomN.item)) {
                        hintItems.Add(node.item);
                        hintItems.Add(bottomN.item);
                        return true;
                    }
                }
            }
        }

        // A false result leaves the list empty.
        hintItems.Clear();
        return false;
    }
    /// <summary>
    /// Suggests the first bomb or row/column breaker in node order that could be activated on its
    /// own. hintItems then holds just that one item, not a pair.
    /// </summary>
    private bool GetHintByColRowBomb() {
        int total = nodes.Count;
        Node node = null;
        for (int ni = 0; ni < nodes.Count; ni++) {
            node = nodes[ni];
            // Items that are missing, unmovable or carry movableOil are skipped before the breaker
            // type is checked.
            if (node == null || node.item == null || !node.item.Movable() || node.item.movableOil != null) {
                continue;
            }
            if (node.item.IsBombBreaker() || node.item.IsColOrRowBreaker()) {
                // A breaker on a node with oil or a lock is passed over, and the scan goes on to
                // later nodes.
                if (node.oil != null || node.lockScript != null) {
                    continue;
                }
                hintItems.Add(node.item);
                return true;
            }
        }

        hintItems.Clear();
        return false;
    }
    /// <summary>
    /// This method and OnShakeHintComplete set and reset inShakeAnim at the start and end of a
    /// shake animation.
    /// </summary>
    private void OnShakeHintStart() {
        inShakeAnim = true;
    }
    private void OnShakeHintComplete() {
        inShakeAnim = false;
    }
    /// <summary>
    /// Does nothing while inBreakerEffect is set. Otherwise it raises swapLock and runs
    /// DestroyMatches as a coroutine.
    /// </summary>
    public void FindMatches() {
        if (inBreakerEffect) {
            return;
        }
        // swapLock is raised before StartCoroutine, because Unity runs the coroutine's code up to
        // its first yield inside this call. That code therefore already sees the lock.
        swapLock = true;
        StartCoroutine(DestroyMatches());
    }
}
