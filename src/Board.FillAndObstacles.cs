/*
 * Keeps the board's lower layers moving and its obstacles reacting. It shifts items along the road
 * lists and moves monsters upward. It spawns new items at spawner tiles and drops items down the
 * columns. After a match it destroys or hits neighbouring obstacles (coconuts, stones, chocolate,
 * oil, cake parts, factories) and runs delayed coroutines that clear queued item lists and then
 * call FindMatches again. The methods share board state: roads, nodes, roadMoveItemCount, the
 * one-shot flags canRoadMove and canMoveMonster, and cakeWaitForDestroyIndex, which stays off -1
 * while a cake explosion is pending and meanwhile blocks neighbour destruction. Drop shows the
 * refill order: SetDropTargets, GenerateNewItems, Move, then DropItems.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using System;
using Jalrania;
using System.Linq;

public partial class Board : MonoBehaviour
{
    /// <summary>
    /// Returns true while any item on any road is still swapping or being destroyed. It returns
    /// false when there are no roads at all, so it reports "busy" only for road items that actually
    /// exist.
    /// </summary>
    bool WaitForRoadMove()
    {
        if (roads == null || roads.Count <= 0) return false;
        var isMoving = false;
        for(int j =0; j < roads.Count; j++)
        {
            for (int i= 0; i < roads[j].Count; i++)
            {
                var node = roads[j][i];

                if(node!=null && node.item!=null)
                {
                    if (node.item.swapping || node.item.destroying)
                    {
                        isMoving = true;
                    }
                }

            }
        }

        return isMoving;
    }

    /// <summary>
    /// Collects every timebomb on the board whose counter has reached zero or below. The returned
    /// list is empty, never null, when none has run out.
    /// </summary>
    List<Item> CheckTimebombTimeOver()
    {
        List<Item> bombList = new List<Item>();

        var hasBomb = false;
        for (int j = 0; j < nodes.Count ; j++)
        {
            var node = nodes[j];
            if (node == null || node.item == null || node.item.type != ItemType.Timebomb) continue;
           
            if (node.item.timebombNumber <= 0) 
            { 
                hasBomb = true;
                bombList.Add(node.item);
            }
        }

        return bombList;
    }
    /// <summary>
    /// Lists shorter than five items are ignored. If no item in the combine already has a pending
    /// Next type, the item at index 2 is marked to turn into a CookieRainbow; in a five-in-a-row
    /// list that is the middle item. An existing Next on any member wins and nothing is changed.
    /// </summary>
    void SetRainbowCombie(List<Item> combineList)
    {
        if (combineList.Count < 5) return;

        var hasNext = false;
        foreach (var item in combineList)
        {
            if (item.next != ItemType.None)
            {
                hasNext = true;
                break;
            }
        }

        if (!hasNext)
        {
            combineList[2].Next = ItemType.CookieRainbow;
        }
    }
    /// <summary>
    /// Acts as a one-shot gate. The canRoadMove flag is consumed before CheckRoadMove runs, so a
    /// failed check still uses up the chance. Later calls return false until the flag is set to
    /// true again.
    /// </summary>
    public bool CanRoadMove()
    {
        if (roads == null || roads.Count <= 0) return false;
        if (!canRoadMove) return false;
        // Cleared before the check on purpose, so repeated calls in the same state cannot trigger
        // a second road move.
        canRoadMove = false;
        if (!CheckRoadMove()) return false;

        return true;
    }
    /// <summary>
    /// Shifts every road by one step toward index 0. Each item at index i &gt; 0 tweens to the node
    /// at i-1, and the item at index 0 wraps around to the last node. Each road is handled
    /// independently.
    /// </summary>
    IEnumerator RoadMove()
    {
        float duration = 0.5f;

        for (int j = 0; j < roads.Count; j++)
        {
            // A road whose first and last nodes are at most one step apart in both i and j counts
            // as a closed loop. The wrapped item then just tweens along. Example: first (0,0) and
            // last (0,5) differ by 5 in j, so the road is open and the item is first repositioned.
            bool dontGenerateNewItem = true;
            if (Mathf.Abs(roads[j][0].i - roads[j][roads[j].Count-1].i) > 1 ||
                Mathf.Abs(roads[j][0].j-roads[j][roads[j].Count-1].j)>1)
            {
                dontGenerateNewItem = false;
            }
            var lastItem = roads[j][0].item;
            var lastRoadMoveItem = roads[j][roads[j].Count-1].item;

            // For an open road, the wrapped item is teleported next to the last road item before
            // the tween. It then slides in by one node instead of flying across the board from
            // index 0.
            if (!dontGenerateNewItem)
            {
                // The offset axis comes from where the last and second-to-last nodes differ:
                // horizontal when they share a row i, vertical otherwise. Its sign depends on
                // which of the two has the smaller index.
                if (lastRoadMoveItem.node.i == roads[j][roads[j].Count - 2].i)
                {
                    if (lastRoadMoveItem.node.j < roads[j][roads[j].Count - 2].j)
                    {
                        lastItem.transform.position = lastRoadMoveItem.transform.position + new Vector3(-nodeSize, 0);
                    }
                    else
                    {
                        lastItem.transform.position = lastRoadMoveItem.transform.position + new Vector3(nodeSize, 0);
                    }
                }
                else if (lastRoadMoveItem.node.i < roads[j][roads[j].Count - 2].i)
                {
                    lastItem.transform.position = lastRoadMoveItem.transform.position + new Vector3(0, nodeSize);
                }
                else
                {
                    lastItem.transform.position = lastRoadMoveItem.transform.position + new Vector3(0, -nodeSize);
                }
            }

            // The wrapped item's node link is cleared because node 0 receives the index-1 item in
            // the loop below. The wrapped item is attached to the last node only after that.
            lastItem.node = null;
            for (int i = 1; i < roads[j].Count; i++)
            {
                var neighborNode = roads[j][i];
                var leftNode = i == 0 ? roads[j][roads[j].Count-1] : roads[j][i - 1];
                var rightNode = i == roads[j].Count-1 ? roads[j][0] : roads[j][i + 1];
                // roadMoveItemCount is raised once per tween and lowered in its onComplete. It
                // therefore counts road tweens still in flight and is back to its earlier value
                // when all of them have finished.
                roadMoveItemCount++;
                neighborNode.item.transform.DOMove(leftNode.cacheTransform.position, duration).SetEase(Ease.OutBack).onComplete
                    += () => {
                        roadMoveItemCount--;
                    };

                neighborNode.item.AttachTo(leftNode);
            }
            roadMoveItemCount++;
            lastItem.transform.DOMove(roads[j][roads[j].Count - 1].cacheTransform.position, duration).SetEase(Ease.OutBack).onComplete += () => {
                roadMoveItemCount--;
            };
            lastItem.AttachTo(roads[j][roads[j].Count - 1]);
            
            
        }
        // The coroutine ends after 0.02 s while the 0.5 s OutBack tweens keep running. Completion
        // of the movement shows up only through roadMoveItemCount.
        yield return Yielders.GetWaitForSeconds(0.02f);
    }
    /// <summary>
    /// Returns true only when every node of every road holds an item and every one of those items
    /// is Movable. The first empty node or fixed item makes the whole move invalid, and no roads
    /// also gives false.
    /// </summary>
    public bool CheckRoadMove()
    {
        if (roads == null || roads.Count <= 0) return false;
        for (int j = 0; j < roads.Count; j++)
        {
            for (int i = 0; i < roads[j].Count; i++)
            {
                var node = roads[j][i];
                var item = node.item;
                if (node.item == null) return false;
                if (!item.Movable())
                {
                    return false;
                }
            }
        }

        return true;
    }
    /// <summary>
    /// The level counts as complete when no game target has a positive amount left; an empty target
    /// list also counts as complete.
    /// </summary>
    bool IsLevelComplete()
    {
        var gameTarget = LevelLoader.Instance.gameTargetData.FindAll(item => item.amount > 0);
        if (gameTarget.IsNullOrEmpty())
            return true;

        return false;
    }
    /// <summary>
    /// Refuses while MoveLeft still equals the level's move count. Otherwise it consumes the
    /// canMoveMonster flag and reports whether any monster is on the board. The flag is consumed
    /// only once the first check has passed, even if no monster is found.
    /// </summary>
    bool CanMoveMonster()
    {
        if (MoveLeft == LevelLoader.Instance.moves)
            return false;

        if (!canMoveMonster) return false;
        canMoveMonster = false;

        if (nodes.Find(a => a != null && a.item != null && a.item.type == ItemType.Monster) != null)
            return true;

        return false;
    }

    /// <summary>
    /// Moves each monster one swap with the item returned by GetCanSwapUpperItem. Monsters are
    /// processed in descending i order.
    /// </summary>
    IEnumerator MoveMonster()
    {
        if (nodes.Find(a => a != null && a.item != null && a.item.type == ItemType.Monster) != null)
        {
            var monsterNodes = nodes.FindAll(a => a != null && a.item != null && a.item.type == ItemType.Monster);

            // The comparison returns 1 when node1.i is smaller, so the sort is descending by i.
            // Example: monsters at i = 2, 5, 3 are handled as 5, 3, 2.
            Comparison<Node> comparison = new Comparison<Node>((node1, node2) => { if (node1.i < node2.i) return 1; if (node1.i == node2.i) return 0; else return -1; });
            monsterNodes.Sort(comparison);
            // Every monster is flagged prepareToMove before any of them moves. Each flag is
            // cleared either when its swap tween completes or when that monster ends up not
            // moving.
            foreach (var monsterNode in monsterNodes)
            {
                monsterNode.item.prepareToMove=true;
                Debug.Log(monsterNode.i);
            }
            foreach (var node in monsterNodes)
            {
                var monster = node.item;
                node.item.prepareToMove = true;

                Debug.Log(node.i);
                
                var upperItem = GetCanSwapUpperItem(monster);
                if (upperItem != null)
                {
                    // Polls every 0.1 s until both items are idle, fetching the upper item again
                    // each time because the board may have changed meanwhile; when none is left
                    // to swap with, the monster stays.
                    while (upperItem != null && (monster.swapping || upperItem.swapping))
                    {
                        yield return Yielders.GetWaitForSeconds(0.1f);
                        upperItem = GetCanSwapUpperItem(monster);
                    }
                    if (upperItem == null)
                    {
                        monster.prepareToMove = false;
                        continue;
                    }

                    // Both items are marked swapping and tweened toward each other's position over
                    // 0.35 s. Their swapping and prepareToMove flags are reset in OnComplete.
                    monster.goSprite.GetComponent<Animator>().SetTrigger("Jump");
                    monster.swapping = true;
                    monster.transform.DOMove(upperItem.transform.position,0.35f).SetEase(Ease.InBack).OnComplete(()=> { monster.swapping = false; monster.prepareToMove = false; });
                    upperItem.swapping = true;
                    upperItem.transform.DOMove(monster.transform.position, 0.35f).SetEase(Ease.InBack).OnComplete(() => { upperItem.swapping = false; upperItem.prepareToMove = false; });
                    // swapItem and neighborNode must be set before SwapItem is called, because
                    // that call swaps the monster with this item and node.
                    monster.swapItem = upperItem;
                    monster.neighborNode = upperItem.node;
                    monster.SwapItem();
                }
                else
                {
                    node.item.prepareToMove = false;
                }

                
            }

        }
    }
    /// <summary>
    /// Spawns an item into each empty, storable spawner node. The collectable list from
    /// CheckGenerateCollectable is used on a 1-in-2 roll while it is non-empty. Otherwise the
    /// coconut list is used on a 1-in-5 roll while the coconut target is unmet, and otherwise the
    /// ratio table.
    /// </summary>
    void GenerateNewItem()
    {
        var rows = LevelLoader.Instance.row;
        var columns = LevelLoader.Instance.column;
        Node node = null;
        Item item = null;
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < Row; row++)
            {
                node = GetNode(row, column);

                if (node == null) continue;
                if (node.item != null) continue;

                if (node != null && node.tile != null && node.CanStoreItem() && node.tile.IsSpawner)
                {

                    item = node.item;
                    if (item == null)
                    {
                        // Random.Range with int bounds excludes the maximum: Range(0, 2) yields 0
                        // or 1, so the collectable branch fires half the time. Range(0, 5) yields
                        // 0 to 4, so the coconut branch fires one time in five.
                        if (CheckGenerateCollectable()!=null && CheckGenerateCollectable().Count > 0 && UnityEngine.Random.Range(0, 2) == 1)
                        {
                            node.SpawnItemByList(CheckGenerateCollectable());
                        }
                        else if (CheckGenerateCoconut() && UnityEngine.Random.Range(0, 5) == 1)
                        {
                            node.SpawnItemByList(coconut1Types);
                        }
                        else
                        {
                            node.SpawnItemByRatioDict();
                        }
                        
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys coconuts, stones, move-static stones and cake parts next to a matched item. Nothing
    /// happens when the item itself is one of those obstacle kinds or a collectable, or while a
    /// cake explosion is pending, so obstacles do not chain-destroy one another.
    /// </summary>
    public void DestoryNeighborItems(Item item)
    {
        if (item.type == ItemType.Cake)
        { return; }
        if (cakeWaitForDestroyIndex != -1) return;
        if (item.IsStone()) return;

        if (item.IsChocolate()) { return; }
        if (item.IsCoconut()) { return; }
        if (item.IsCollectable()) { return; }

        if (Item.IsMoveStaticStone(item.type)) return;

        DestoryCoconut(item);
        DestroyStone(item);
        DestroyMoveStaticStone(item);
        DestroyCakePart(item);
    }
    /// <summary>
    /// Same gate as DestoryNeighborItems, except that collectables are not excluded here. It then
    /// clears neighbouring oil-covered items and chocolate.
    /// </summary>
    public void DestroyNeighborOilChocolate(Item item)
    {
        if (item.type == ItemType.Cake)
        { return; }
        if (cakeWaitForDestroyIndex != -1) return;
        if (item.IsStone()) return;

        if (item.IsChocolate()) { return; }
        if (item.IsCoconut()) { return; }

        if (item.IsMoveStaticStone()) return;
        DestroyOil(item);
        DestoryChocolate(item);
    }
    /// <summary>
    /// Destroys every cake part among the four orthogonal neighbours. The neighbours are all tested
    /// before any Destroy call runs, and nothing happens while cakeWaitForDestroyIndex marks a
    /// pending explosion.
    /// </summary>
    void DestroyCakePart(Item item)
    {
        if (item.type == ItemType.Cake) { return; }

        if (cakeWaitForDestroyIndex != -1) return;
        List<Item> cakePartsItem = new List<Item>();

        Node topNode = item.node.TopNeighbor();
        if (topNode != null && topNode.item != null && topNode.item.IsCake())
        {
            cakePartsItem.Add(topNode.item);
        }

        Node bottomNode = item.node.BottomNeighbor();

        if (bottomNode != null && bottomNode.item != null && bottomNode.item.IsCake())
        {
            cakePartsItem.Add(bottomNode.item);
        }

        Node rightNode = item.node.RightNeighbor();

        if (rightNode != null && rightNode.item != null && rightNode.item.IsCake())
        {
            cakePartsItem.Add(rightNode.item);
        }

        Node leftNode = item.node.leftNeighbor();

        if (leftNode != null && leftNode.item != null && leftNode.item.IsCake())
        {
            cakePartsItem.Add(leftNode.item);
        }

        foreach (var cakePart in cakePartsItem)
        {
            cakePart.Destroy();
        }
    }
    /// <summary>
    /// Calls OnHit on neighbouring Factory and firefly-box items. Stones, cakes and firefly boxes
    /// themselves are excluded as the source, so a firefly box never hits its neighbours. Missing
    /// neighbours in the list are skipped.
    /// </summary>
    public void HitNeighborItems(Item item)
    {
        if (item.IsStone() || item.IsCake() || item.IsFireflyBox()) return;

        Node topNode = item.node.TopNeighbor();
        Node BottomNode = item.node.BottomNeighbor();
        Node leftNode = item.node.leftNeighbor();
        Node rightNode = item.node.RightNeighbor();

        List<Node> neighborNodes = new List<Node>() { topNode, BottomNode, leftNode, rightNode };

        foreach (var node in neighborNodes)
        {
            if (node != null && node.item != null)
            {
                if (node.item.type == ItemType.Factory || node.item.IsFireflyBox())
                {
                    node.item.OnHit();
                }
            }
        }
    }
    /// <summary>
    /// Does nothing when the item's own node has oil. For each neighbour whose oil type is not 0,
    /// the item on that node, if any, is destroyed.
    /// </summary>
    public void DestroyOil(Item item)
    {
        if (item.node.oil != null) return;

        List<Item> oilSides = new List<Item>();

        Node topNode = item.node.TopNeighbor();
        if (topNode != null && topNode.oil != null && topNode.oil.type != 0 && topNode.item != null)
        {
            oilSides.Add(topNode.item);
        }

        Node bottomNode = item.node.BottomNeighbor();

        if (bottomNode != null && bottomNode.oil != null && bottomNode.oil.type != 0 && bottomNode.item != null)
        {
            oilSides.Add(bottomNode.item);
        }

        Node rightNode = item.node.RightNeighbor();

        if (rightNode != null && rightNode.oil != null && rightNode.oil.type != 0 && rightNode.item != null)
        {
            oilSides.Add(rightNode.item);
        }

        Node leftNode = item.node.leftNeighbor();

        if (leftNode != null && leftNode.oil != null && leftNode.oil.type != 0 && leftNode.item != null)
        {
            oilSides.Add(leftNode.item);
        }
        foreach (var side in oilSides)
        {
            side.Destroy();
        }
    }

    /// <summary>
    /// Destroys orthogonally adjacent coconuts, unless the source is itself a coconut or a stone.
    /// </summary>
    void DestoryCoconut(Item item)
    {
        if (item.IsCoconut() || item.IsStone()) return;

        List<Item> coconutSides = new List<Item>();

        Node topNode = item.node.TopNeighbor();
        if (topNode != null && topNode.item != null && topNode.item.IsCoconut())
        {
            coconutSides.Add(topNode.item);
        }

        Node bottomNode = item.node.BottomNeighbor();

        if (bottomNode != null && bottomNode.item != null && bottomNode.item.IsCoconut())
        {
            coconutSides.Add(bottomNode.item);
        }

        Node rightNode = item.node.RightNeighbor();

        if (rightNode != null && rightNode.item != null && rightNode.item.IsCoconut())
        {
            coconutSides.Add(rightNode.item);
        }

        Node leftNode = item.node.leftNeighbor();

        if (leftNode != null && leftNode.item != null && leftNode.item.IsCoconut())
        {
            coconutSides.Add(leftNode.item);
        }
        foreach (var cake in coconutSides)
        {
            cake.Destroy();
        }
    }
    /// <summary>
    /// Destroys orthogonally adjacent stones; a stone as the source removes nothing.
    /// </summary>
    void DestroyStone(Item item)
    {
        if (item.IsStone()) return;

        List<Item> stoneSides = new List<Item>();

        Node topNode = item.node.TopNeighbor();
        if (topNode != null && topNode.item != null && topNode.item.IsStone())
        {
            stoneSides.Add(topNode.item);
        }

        Node bottomNode = item.node.BottomNeighbor();

        if (bottomNode != null && bottomNode.item != null && bottomNode.item.IsStone())
        {
            stoneSides.Add(bottomNode.item);
        }

        Node rightNode = item.node.RightNeighbor();

        if (rightNode != null && rightNode.item != null && rightNode.item.IsStone())
        {
            stoneSides.Add(rightNode.item);
        }

        Node leftNode = item.node.leftNeighbor();

        if (leftNode != null && leftNode.item != null && leftNode.item.IsStone())
        {
            stoneSides.Add(leftNode.item);
        }
        foreach (var stone in stoneSides)
        {
            stone.Destroy();
        }
    }
    /// <summary>
    /// Removes adjacent move-static stones. It is the only neighbour removal here that calls
    /// Destroy with the arguments (false, true).
    /// </summary>
    void DestroyMoveStaticStone(Item item)
    {
        if (Item.IsMoveStaticStone(item.type)) return;

        List<Item> stoneSides = new List<Item>();

        Node topNode = item.node.TopNeighbor();
        if (topNode != null && topNode.item != null && topNode.item.IsMoveStaticStone())
        {
            stoneSides.Add(topNode.item);
        }

        Node bottomNode = item.node.BottomNeighbor();

        if (bottomNode != null && bottomNode.item != null && bottomNode.item.IsMoveStaticStone())
        {
            stoneSides.Add(bottomNode.item);
        }

        Node rightNode = item.node.RightNeighbor();

        if (rightNode != null && rightNode.item != null && rightNode.item.IsMoveStaticStone())
        {
            stoneSides.Add(rightNode.item);
        }

        Node leftNode = item.node.leftNeighbor();

        if (leftNode != null && leftNode.item != null && leftNode.item.IsMoveStaticStone())
        {
            stoneSides.Add(leftNode.item);
        }
        foreach (var stone in stoneSides)
        {
            stone.Destroy(false, true);
        }
    }
    /// <summary>
    /// Fills empty storable nodes by taking the item of their GetSourceNode. The item's transform
    /// is re-parented and its node link updated, and the source node is emptied.
    /// </summary>
    public void Move()
    {
        var rows = LevelLoader.Instance.row;
        var columns = LevelLoader.Instance.column;
        List<Node> preMoveList = new List<Node>();

        // Rows run from the last to 0. A node emptied by giving its item away can therefore still
        // be filled later in the same pass if it has a smaller row number.
        for (int row = rows - 1; row >= 0; row--)
        {
            bool preMoveItem = false;
            for (int column = 0; column < columns; column++)
            {
                var node = GetNode(row, column);
                if (node != null && node.item == null && node.CanStoreItem())
                {
                    var sourceNode = node.GetSourceNode();
                    if (sourceNode != null)
                    {
                        var pos = ColumnFirstItemPosition(0, sourceNode.j);

                        var list = node.GetMovePath();
                        // When the source node is not at its grid position, that position is
                        // appended to the path so the drop starts from where the node belongs.
                        if (sourceNode.transform.position != NodeLocalPosition(sourceNode.i, sourceNode.j))
                            list.Add(NodeLocalPosition(sourceNode.i, sourceNode.j));
                        node.item = sourceNode.item;
                        node.item.gameObject.transform.SetParent(node.gameObject.transform);
                        node.item.node = node;
                        sourceNode.item = null;
                        // The path is stored, reversed, only when it has at least two points. A
                        // single point leaves dropPath unchanged.
                        if (list.Count > 1)
                        {
                            list.Reverse();
                            node.item.dropPath = list;

                        }
                        // Drop targets are recomputed and new items spawned after each transfer.
                        // The spawn uses the position of the first item in the source node's
                        // column as its reference.
                        SetDropTargets();
                        GenerateNewItems(pos);
                        preMoveItem = true;

                    }

                }

            }
        }

        
    }
    /// <summary>
    /// Destroys adjacent chocolate unless the source is chocolate, stone or a coconut.
    /// destroyedChocolate is set to true once at least one piece is destroyed here.
    /// </summary>
    void DestoryChocolate(Item item)
    {
        if (item.IsChocolate()) { return; }
        if (item.IsStone()) return;
        if (item.IsCoconut()) { return; }

        List<Item> chocolateSideItems = new List<Item>();

        Node topNode = item.node.TopNeighbor();
        if (topNode != null && topNode.item != null && topNode.item.IsChocolate())
        {
            chocolateSideItems.Add(topNode.item);
        }

        Node bottomNode = item.node.BottomNeighbor();

        if (bottomNode != null && bottomNode.item != null && bottomNode.item.IsChocolate())
        {
            chocolateSideItems.Add(bottomNode.item);
        }

        Node rightNode = item.node.RightNeighbor();

        if (rightNode != null && rightNode.item != null && rightNode.item.IsChocolate())
        {
            chocolateSideItems.Add(rightNode.item);
        }

        Node leftNode = item.node.leftNeighbor();

        if (leftNode != null && leftNode.item != null && leftNode.item.IsChocolate())
        {
            chocolateSideItems.Add(leftNode.item);
        }

        foreach (var chocolatePiece in chocolateSideItems)
        {
            if (!destroyedChocolate)
            {
                destroyedChocolate = true;
            }
            chocolatePiece.Destroy();
        }
    }
    /// <summary>
    /// Calls FillDown on every movable item, column by column, from the last row up to row 0.
    /// </summary>
    void Fill()
    {
        var rows = LevelLoader.Instance.row;
        var columns = LevelLoader.Instance.column;
        // for each column
        for (int column = 0; column < columns; column++)
        {
            // for each current row from bottom to top
            for (int row = rows - 1; row >= 0; row--)
            {
                var node = GetNode(row, column);
                if (node != null)
                {
                    var item = node.item;
                    if (item != null)
                    {
                        if (item.Movable())
                            item.FillDown();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Calls Drop on every item, in the same column-by-column, bottom-up order as Fill.
    /// </summary>
    void DropItems()
    {
        var rows = LevelLoader.Instance.row;
        var columns = LevelLoader.Instance.column;
        // for each column
        for (int column = 0; column < columns; column++)
        {
            // for each current row from bottom to top
            for (int row = rows - 1; row >= 0; row--)
            {
                if (GetNode(row, column) != null && GetNode(row, column).item != null)
                {
                    GetNode(row, column).item.Drop();
                }
            }
        }
    }
    
    public void DestroySameColorList(bool footclothSpread=false)
    {
        StartCoroutine(StartDestroySameColorList(footclothSpread));
    }
    /// <summary>
    /// After a 0.1 s delay, destroys each queued same-colour item that is not already being
    /// destroyed. With footclothSpread it spreads footcloth from the item's node first, and it
    /// blurs the node afterwards, waiting 0.05 s per item. Example: ten items take at least 0.1 +
    /// 10 × 0.05 = 0.6 s.
    /// </summary>
    IEnumerator StartDestroySameColorList(bool footclothSpread=false)
    {
        yield return Yielders.GetWaitForSeconds(0.1f);
        // Count is read again on every iteration, so items added to sameColorList during the waits
        // are also processed before the list is cleared.
        for (int i = 0; i < sameColorList.Count; i++)
        {
            var item = sameColorList[i];
            if (item != null && !item.destroying)
            {
                if (footclothSpread && item.node != null)
                {
                    item.node.FootclothSpread();
                }
                item.Destroy();
                if (item.node != null)
                {
                    item.node.Blur();
                    
                }
                yield return Yielders.GetWaitForSeconds(0.05f);
                
            }
        }

        // The list is cleared and matching runs again only after every destruction has been
        // started.
        sameColorList.Clear();
        FindMatches();
    }


    public void DestroyCake(Item item)
    {
        StartCoroutine(DestroyCakeCoroutine(item));
    }
    /// <summary>
    /// Waits 0.02 s, then polls every 0.35 s until no cake explosion is pending. It then checks
    /// each cake containing the item's node: when exactly four of its parts hold an item at
    /// layerNumber 1, that cake's key is stored in cakeWaitForDestroyIndex and CakeExplosion
    /// starts.
    /// </summary>
    IEnumerator DestroyCakeCoroutine(Item item)
    {
        yield return Yielders.GetWaitForSeconds(0.02f);

        while (cakeWaitForDestroyIndex != -1)
        {
            yield return Yielders.GetWaitForSeconds(0.35f);
        }

        foreach (var p in cakeIndexDict)
        {
            if (!p.Value.cakeParts.Contains(item.node)) continue;
            int isDestroyedItemsCakeCount = p.Value.cakeParts.FindAll(part => part.item != null && part.item.layerNumber == 1).Count;
            if (isDestroyedItemsCakeCount == 4)
            {
                cakeWaitForDestroyIndex = p.Key;
                StartCoroutine(CakeExplosion());
            }
        }
    }


    public void DestroyChangeItemList()
    {
        StartCoroutine(StartDestroyChangeItemList());
    }
    /// <summary>
    /// Destroys queued change-list items one by one with 0.1 s gaps, skipping those already being
    /// destroyed. It then clears the list and matches again.
    /// </summary>
    IEnumerator StartDestroyChangeItemList()
    {
        yield return Yielders.GetWaitForSeconds(0.1f);
        for (int i = 0; i < changeItemsList.Count; i++)
        {
            var item = changeItemsList[i];
            if (item != null && !item.destroying)
            {
                item.Destroy();
                yield return Yielders.GetWaitForSeconds(0.1f);

            }
        }

        changeItemsList.Clear();
        FindMatches();
    }
    /// <summary>
    /// Picks the breaker for a four-item combine when no member already has a pending Next. The
    /// anchor is the movable item with the smallest OrderOnBoard. A member sitting on the anchor's
    /// right neighbour makes it a column breaker; a member on its bottom neighbour makes it a row
    /// breaker.
    /// </summary>
    void SetColRowBreakerCombine(List<Item> combine)
    {
        var hasNext = false;
        foreach (var item in combine)
        {
            if (item.next != ItemType.None)
            {
                hasNext = true;
                break;
            }
        }

        if (!hasNext)
        {
            Item cilicked = null;
            foreach (var item in combine)
            {
                if (!item.Movable()) continue;
                if (cilicked == null)
                {
                    cilicked = item;
                }
                else
                {
                    if (item.node.OrderOnBoard() < cilicked.node.OrderOnBoard())
                    {
                        cilicked = item;
                    }
                }
            }

            // Example: members at orders 12, 13, 14 in a row give anchor 12, and 13 equals its
            // right neighbour's order, so the anchor gets a column breaker. A vertical line gives
            // a row breaker instead.
            foreach (var item in combine)
            {
                if (cilicked.node != null)
                {
                    if (cilicked.node.RightNeighbor() != null && item.node.OrderOnBoard() == cilicked.node.RightNeighbor().OrderOnBoard())
                    {
                        cilicked.Next = cilicked.GetColumnBreaker(cilicked.type);
                        break;
                    }
                    else if (cilicked.node.BottomNeighbor() && item.node.OrderOnBoard() == cilicked.node.BottomNeighbor().OrderOnBoard())
                    {
                        cilicked.Next = cilicked.GetRowBreaker(cilicked.type);
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Refill order: targets are set, items are spawned at their starting heights, then empty nodes
    /// take items from their sources, and finally every item starts dropping.
    /// </summary>
    void Drop()
    {
        SetDropTargets();

        GenerateNewItems(Vector3.zero);

        Move();

        DropItems();
    }


    /// <summary>
    /// For each empty storable node that FindNearSpwanerNode can reach, generates an item and
    /// places it above the node as an invisible (alpha 0) sprite. It also records the spawner
    /// tile's position as the item's spawnPoint.
    /// </summary>
    void GenerateNewItems(Vector3 pos)
    {
        var rows = LevelLoader.Instance.row;
        var columns = LevelLoader.Instance.column;

        for (int column = 0; column < columns; column++)
        {
            int count = -1;
            Vector3 position = new Vector3();
            for (int row = rows - 1; row >= 0; row--)
            {
                if (GetNode(row, column) != null && GetNode(row, column).item == null && GetNode(row, column).CanStoreItem())
                {
                    Node spawnerNode = FindNearSpwanerNode(row, column);
                    if (spawnerNode == null) continue;
                    // Vector3.zero means no reference position was given. Any non-zero pos puts
                    // the new item one node above pos.
                    if (pos != Vector3.zero)
                    {
                        position = pos + Vector3.up * NodeSize();
                    }
                    else
                    {
                        try
                        {
                            // count keeps the largest row distance to the spawner seen so far in
                            // this column, and each item starts (count + 1) nodes above its own
                            // node. Example: spawner at row 2 with rows 2 to 5 empty gives count 3
                            // at row 5, and rows 4, 3 and 2 keep count 3, so every item starts
                            // four nodes above itself and the column keeps its spacing.
                            if (row - spawnerNode.i > count)
                            {
                                count = row - spawnerNode.i;
                            }

                            position = NodeLocalPosition(row, column) + Vector3.up * (count + 1) * nodeSize;
                        }
                        catch (System.Exception)
                        {
                            throw;
                        }
                    }

                    GetNode(row, column).GenerateItem();
                    var item = GetNode(row, column).item;
                    if (item != null)
                    {
                        item.gameObject.transform.position = position;
                        item.spawnPoint = spawnerNode.tile.transform.position;
                        item.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Advances each item's drop by delta. During a rainbow destruction, rainbow cookies are
    /// frozen, and so is every other item present in dictEffectItem. Nothing runs before a
    /// LevelLoader instance exists.
    /// </summary>
    private void UpdateItemsPosition(float delta)
    {
        if (LevelLoader.Instance == null) return;
        var rows = LevelLoader.Instance.row;
        var columns = LevelLoader.Instance.column;
        // for each current row from bottom to top
        for (int row = rows - 1; row >= 0; row--)
        {
            // for each column
            for (int column = 0; column < columns; column++)
            {
                var node = GetNode(row, column);

                if (node != null)
                {
                    var item = node.item;
                    if (item != null)
                    {
                        if (item.IsCookieRainbow())
                        {
                            if (!inRainbowDestroy)
                                item.UpdateDrop(delta);
                        }
                        else
                        {
                            if (inRainbowDestroy)
                            {
                                if (!dictEffectItem.ContainsKey(item))
                                {
                                    item.UpdateDrop(delta);
                                }
                            }
                            else
                            {
                                item.UpdateDrop(delta);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives a bomb breaker to each combine item whose node sees more than two items in a column
    /// match of length 3 and that has no pending Next. Example: a vertical match count of 3
    /// qualifies, and 2 does not.
    /// </summary>
    void SetBombBreakerCombine(List<List<Item>> list)
    {
        foreach (var combine in list)
        {
            foreach (var item in combine)
            {
                if (item != null && item.node != null)
                {
                    if (item.node.FindMatches(FindDirection.Colum , 3).Count > 2 && item.next == ItemType.None)
                    {
                        item.Next = item.GetBombBreaker(item.type);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Repeats bottom-up passes, calling DropDown on every node that CanMove, until AnyItemCanMove
    /// reports that no node can move.
    /// </summary>
    public void DropFromTop()
    {
        var rows = LevelLoader.Instance.row;
        var columns = LevelLoader.Instance.column;

        while (AnyItemCanMove())
        {
            // for each current row from bottom to top
            for (int row = rows - 1; row >= 0; row--)
            {
                // for each column
                for (int column = 0; column < columns; column++)
                {
                    
                    if (GetNode(row, column).CanMove())
                    {
                        GetNode(row, column).DropDown();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scans all nodes bottom-up and returns at the first one that CanMove; false when none can.
    /// </summary>
    public bool AnyItemCanMove()
    {
        var rows = LevelLoader.Instance.row;
        var columns = LevelLoader.Instance.column;

        for (int row = rows - 1; row >= 0; row--)
        {
            // for each column
            for (int column = 0; column < columns; column++)
            {
                if (GetNode(row, column).CanMove())
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True only when the level has a Coconut target and the board holds fewer coconuts than its
    /// amount. Example: target 3 with 1 on the board gives true.
    /// </summary>
    bool CheckGenerateCoconut()
    {
        var coconutCount = GetItemCountInBoard(coconutTypes);
        if (LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Coconut) != null)
        {
            var neededCoconutCount = LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Coconut).amount;
            if (coconutCount < neededCoconutCount)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Walks up the column from rowN toward row 0 and returns the first empty, storable spawner
    /// node. It returns null as soon as any node on the way holds an item, so a spawner blocked by
    /// an item above the gap is never used.
    /// </summary>
    Node FindNearSpwanerNode(int rowN, int colN)
    {
        var rows = LevelLoader.Instance.row;
        for (int row = rowN; row >= 0; row--)
        {
            if (GetNode(row, colN).item != null)
            {
                return null;
            }
            if(GetNode(row, colN).tile.IsSpawner && GetNode(row, colN).item != null)
            {
                return null;
            }
            if (GetNode(row, colN).CanStoreItem() && GetNode(row,colN).tile.IsSpawner)
            {

                return GetNode(row,colN);
            }
        }
        return null;
    }
}
