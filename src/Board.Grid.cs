/*
 * Builds a match-three board's layers from the level loader's data and answers grid queries over
 * the shared row-major `nodes` list, where a cell (i, j) sits at index i * column + j. Setup runs
 * in dependency order: the tile layer assigns each node's `tile` and `type`, which
 * `GenerateTileBoard` then uses. Items are generated before movable oil and cake groups, since
 * both read `nodes[...].item`. `InitFromToData` links portal source nodes to destination nodes,
 * and `InitCakeData` groups cake cells by cake index. The rainbow coroutine gathers same-colored
 * items into the shared `changeItemsList`, flies a trail to each one to convert it, and then
 * destroys them one by one. It holds `inRainbowDestroy` set while it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public partial class Board : MonoBehaviour
{
    /// <summary>
    /// For every cell whose tile entry is neither None nor PassThrough, instantiates the lock1 or
    /// lock2 prefab chosen by `lockLayerData`, centres it under the node, and links it through
    /// `Node.lockScript` and `Lock.type`. The list is indexed by cell order without a length check,
    /// so a non-empty list must hold an entry for each playable cell.
    /// </summary>
    private void GenerateLockLayer()
    {
        if (LevelLoader.Instance.lockLayerData.Count > 0)
        {
            for (int i = 0; i < Row; ++i)
            {
                for (int j = 0; j < Column; ++j)
                {
                    // Row-major index: for example, row 2, column 3 on a 9-column board gives 2 *
                    // 9 + 3 = 21.
                    var order = NodeOrder(i, j);
                    var status = LevelLoader.Instance.tileLayerData[order];
                    // Empty and pass-through cells never receive a lock, even if the lock layer
                    // names one for them.
                    if (LevelLoader.Instance.tileLayerData[order] == TileType.None ||
                        status == TileType.PassThrough)
                    {
                        continue;
                    }
                    GameObject go = null;
                    try
                    {
                        switch (LevelLoader.Instance.lockLayerData[order])
                        {
                            case LockType.None:
                                break;
                            case LockType.Lock1:
                                go = Instantiate(Resources.Load("Prefabs/Items/lock1")) as GameObject;
                                break;
                            case LockType.Lock2:
                                go = Instantiate(Resources.Load("Prefabs/Items/lock2")) as GameObject;
                                break;
                            default:
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    if (go != null)
                    {
                        Node elem = GetNode(i, j);
                        // Parenting under the node and then zeroing localPosition places the lock
                        // exactly at the node's centre, and it moves with the node.
                        go.transform.SetParent(nodes[order].transform);
                        go.name = "Lock";
                        go.transform.localPosition = Vector3.zero;
                        elem.lockScript = go.GetComponent<Lock>();
                        go.GetComponent<Lock>().type = LevelLoader.Instance.lockLayerData[order];
                        if (go != null && go.GetComponent<SpriteRenderer>())
                        {
                            var sr = go.GetComponent<SpriteRenderer>();
                            sr.sortingLayerName = "Default";
                            sr.sortingOrder = SortingOrders.S_Lock;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Appends the item of every non-null road node to `roadMoveItemList`, walking roads in order
    /// and each road from its first node to its last. The list is not cleared here, so it
    /// accumulates across calls.
    /// </summary>
    public void LockItemsInRoad()
    {
        for (var i = 0; i < roads.Count; i++)
        {
            var road = roads[i];

            for (var j = 0; j < road.Count; j++)
            {
                var node = road[j];
           
                if(node!=null&&node.item!=null)
                    roadMoveItemList.Add(node.item);
            }
        }
    }
    /// <summary>
    /// Works like the lock layer, but returns early on a null or empty jelly list and skips any
    /// cell whose order is past the list's end, so a shorter jelly list is accepted. Each jelly
    /// also gets a back-reference to its node.
    /// </summary>
    private void GenerateJellyLayer()
    {
        if (LevelLoader.Instance.jellyLayerData == null || LevelLoader.Instance.jellyLayerData.Count == 0)
        {
            return;
        }
        for (int i = 0; i < Row; ++i)
        {
            for (int j = 0; j < Column; ++j)
            {
                var order = NodeOrder(i, j);
                if (order >= LevelLoader.Instance.jellyLayerData.Count)
                {
                    continue;
                }
                var status = LevelLoader.Instance.tileLayerData[order];
                if (LevelLoader.Instance.tileLayerData[order] == TileType.None ||
                    status == TileType.PassThrough)
                {
                    continue;
                }
                GameObject go = null;
                switch (LevelLoader.Instance.jellyLayerData[order])
                {
                    case JellyType.None:
                        break;
                    case JellyType.Jelly1:
                        go = Instantiate(Resources.Load("Prefabs/JellyBear/jelly1")) as GameObject;
                        break;
                    case JellyType.Jelly2:
                        go = Instantiate(Resources.Load("Prefabs/JellyBear/jelly2")) as GameObject;
                        break;
                    default:
                        break;
                }
                if (go != null)
                {
                    Node elem = GetNode(i, j);
                    go.transform.SetParent(nodes[order].transform);
                    go.name = "Jelly";
                    go.transform.localPosition = Vector3.zero;
                    elem.jelly = go.GetComponent<Jelly>();
                    go.GetComponent<Jelly>().type = LevelLoader.Instance.jellyLayerData[order];
                    go.GetComponent<Jelly>().node = elem;
                    if (go != null && go.GetComponent<SpriteRenderer>())
                    {
                        var sr = go.GetComponent<SpriteRenderer>();
                        sr.sortingLayerName = "Default";
                        // Fixed order 2 draws jelly above the tiles, which `GenerateTileLayer`
                        // sets to order 0.
                        sr.sortingOrder = 2;
                    }
                }
            }
        }
    }
    /// <summary>
    /// For each node that can store an item, generates the item coded in `itemLayerData` for that
    /// cell and adds a Mask child. It then runs the movable-oil pass, which needs the items created
    /// here.
    /// </summary>
    void GenerateItemLayer()
    {
        int row = LevelLoader.Instance.row;
        int column = LevelLoader.Instance.column;
        var cookieItems = LevelLoader.Instance.itemLayerData;
        var infos = LevelLoader.Instance.itemDetailedInfomation;
        for (int i = 0; i < row; ++i)
        {
            for (int j = 0; j < column; ++j)
            {
                var order = NodeOrder(i, j);
                    if (nodes[order].CanStoreItem())
                    {
                        nodes[order].GenerateItem(cookieItems[order]);
                        if (nodes[order].item != null)
                        {
                            // Items placed during board setup have `showSpineAnimCreate` turned
                            // off.
                            nodes[order].item.showSpineAnimCreate = false;
                        }
                        
                        // The Mask is added to every storable node, even when `GenerateItem` left
                        // the node without an item.
                        var go = Instantiate(Resources.Load("Prefabs/PlayScene/Mask"), nodes[order].transform) as GameObject;
                        go.name = "Mask";
                        go.transform.localPosition = Vector3.zero;
                    }
            }
        }

        GenerateMovableOilLayer();
    }

    /// <summary>
    /// Treats the position in `itemDetailedInfomation` as the node order, so that list must be
    /// aligned with `nodes`. Only cells with a nonzero oil layer and an existing item get oil. The
    /// sprite path appends the layer number, so layer 2 loads "Textures/symbol/moveoil2".
    /// </summary>
    void GenerateMovableOilLayer()
    {
        int row = LevelLoader.Instance.row;
        int column = LevelLoader.Instance.column;
        var cookieItems = LevelLoader.Instance.itemLayerData;
        var infos = LevelLoader.Instance.itemDetailedInfomation;
        for (int i = 0; i < infos.Count; i++)
        {
            if (infos[i].movableOil != null && infos[i].movableOil.layerNumber != 0)
            {
                var item = nodes[i].item;
                if (item != null)
                {
                    // The oil sprite is created as a child of the item rather than the node, so it
                    // travels with the item when the item moves.
                    var oilGo = ResourceManager.CreateSprite("Textures/symbol/moveoil" + infos[i].movableOil.layerNumber, item.transform, SortingOrders.S_Moveoil);
                    MovableOil mo = oilGo.AddComponent<MovableOil>();
                    mo.layerNumber = infos[i].movableOil.layerNumber;
                    item.movableOil = mo;
                }
            }
        }
    }

    /// <summary>
    /// Run after the item layer exists: cake grouping reads items from nodes, and portal setup
    /// checks `CanStoreItem`. Cat targets are copied into a new list by FindAll.
    /// </summary>
    public void InitProperties()
    {
    
        InitFromToData();
        InitCakeData();
        collectableTargets = LevelLoader.Instance.gameTargetData.FindAll(a => a.type == TargetType.Cat);
    }

    /// <summary>
    /// Builds portal links in one of two modes. In multi mode, each source maps to a list of
    /// destinations. Otherwise each source maps to one destination. Unusable nodes are filtered
    /// out, and an entry effect is spawned 0.62 units below each source and an exit effect 0.62
    /// units above each destination.
    /// </summary>
    private void InitFromToData()
    {
        if (LevelLoader.fromOneToMulti)
        {
            multiFromTo = true;
            foreach (var keyValue in LevelLoader.dictMultipleFromTo)
            {
                var fromNode = GetNode(keyValue.Key.x, keyValue.Key.y);

                // A source that is outside the grid or cannot store an item is dropped together
                // with all of its destinations.
                if (fromNode == null || !fromNode.CanStoreItem())
                {
                    continue;
                }
                var fromOffsetY = 0.62f;
                ParticleManager.Instance.SpawnParticle("Effects/Common/effect_chuansongmen", -Vector3.up * fromOffsetY, fromNode.transform, 5);

                // Dictionary.Add throws if this node is already a key, so the portal dictionaries
                // must be empty when this runs.
                dictMultipleNodeFromTo.Add(fromNode, new List<Node>());
 
                foreach (var to in keyValue.Value)
                {
                    var toNode = GetNode(to.x, to.y);
                    // Destinations are filtered one by one, so a source may end up with an empty
                    // destination list.
                    if (toNode == null || !toNode.CanStoreItem())
                    {
                        continue;
                    }
                    ParticleManager.Instance.SpawnParticle("Effects/Common/effect_chuansongmen1", Vector3.up * fromOffsetY, toNode.transform, 5);
                    dictMultipleNodeFromTo[fromNode].Add(toNode);
                }
            }
        }
        else
        {
            foreach (var keyValue in LevelLoader.fromToDict)
            {
                // Keys and values are cast to int, so any fractional coordinate is truncated
                // toward zero.
                var fromNode = GetNode((int) keyValue.Key.x, (int) keyValue.Key.y);
                var toNode = GetNode((int) keyValue.Value.x, (int) keyValue.Value.y);
                // In single mode, the pair is skipped if either end is invalid; neither node gets
                // an effect.
                if (fromNode == null || !fromNode.CanStoreItem() || toNode == null || !toNode.CanStoreItem())
                {
                    continue;
                }
                var fromOffsetY = 0.62f;
                ParticleManager.Instance.SpawnParticle("Effects/Common/effect_chuansongmen", -Vector3.up * fromOffsetY, fromNode.transform, 5);
                ParticleManager.Instance.SpawnParticle("Effects/Common/effect_chuansongmen1", Vector3.up * fromOffsetY, toNode.transform, 5);
                fromToNodeDict.Add(fromNode, toNode);
            }
        }
    }

    /// <summary>
    /// Groups cake cells by cakeIndex, starting at 0 and counting up. Grouping stops at the first
    /// index with no matching info or no live items. For example, indices 0, 1 and 3 produce Cake
    /// objects only for 0 and 1.
    /// </summary>
    private void InitCakeData()
    {
        var index = 0;
        // The predicate captures the variable `index`, so the search at the bottom of the loop,
        // after index++, looks for the next cake index.
        var itemList = LevelLoader.Instance.itemDetailedInfomation.FindAll(a => a.type == ItemType.Cake && a.cakeIndex == index);
        while (!Util.IsNullOrEmpty(itemList))
        {
            var nodeList = new List<Node>();
            for (int i = 0; i < itemList.Count; ++i)
            {
                // The info's position in the detailed list is used as the node order, matching the
                // alignment assumed by the oil pass.
                var item = nodes[LevelLoader.Instance.itemDetailedInfomation.IndexOf(itemList[i])].item;
                if (item == null)
                {
                    continue;
                }
                // Stores `item.node`, the node the item reports, for each cake cell whose item
                // exists.
                nodeList.Add(item.node);
            }
            if (nodeList.Count == 0) break;
            cakeIndexDict.Add(index, new Cake(index, nodeList));
            index++;
            itemList = LevelLoader.Instance.itemDetailedInfomation.FindAll(a => a.type == ItemType.Cake && a.cakeIndex == index);
        }
    }

    /// <summary>
    /// Removes starting matches of length 3 or more by giving new colors. Each pass recolors at
    /// most one originally random item per match and then searches again, for up to 100 passes.
    /// Matches made only of fixed-color items cannot change, so those can remain after the cap.
    /// </summary>
    void GenerateNoMatches()
    {
        int count = 0;
        var matches = GetMatches(FindDirection.None, 3);
        do {
            count++;
            foreach (var match in matches)
            {
                foreach(var item in match)
                {
                    if (item != null && item.IsOriginRandom())
                    {
                        item.GenerateColor();
                        // This break leaves only the inner loop: one recolor per match is enough
                        // to change that match.
                        break;
                    }
                }
            }

            matches = GetMatches(FindDirection.None, 3);

            if (count >= 100) break;
        } while (matches.Count > 0);
    }

    /// <summary>
    /// Calls `SetBoard` on every node's tile, so `GenerateTileLayer` must have run first to assign
    /// `tile`.
    /// </summary>
    void GenerateTileBoard()
    {
        int row = LevelLoader.Instance.row;
        int column = LevelLoader.Instance.column;
        for (int i = 0; i < row; ++i)
        {
            for (int j = 0; j < column; ++j)
            {
                var order = i * column + j;
                nodes[order].tile.SetBoard();
            }
        }
    }

    /// <summary>
    /// Instantiates one tile prefab per cell under its node and sets the cross-links between node
    /// and tile and their types. None and PassThrough cells both use the NoneTile prefab. Cells
    /// listed in `spawnerTileData` are marked as spawners.
    /// </summary>
    void GenerateTileLayer()
    {
        int row = LevelLoader.Instance.row;
        int column = LevelLoader.Instance.column;
        var tileItems = LevelLoader.Instance.tileLayerData;
        for (int i = 0; i < row; ++i)
        {
            for (int j = 0; j < column; ++j)
            {
                var order = i * column + j;
                GameObject go = null;
                switch (tileItems[order])
                {
                    case TileType.None:
                        go = Instantiate(Resources.Load("Prefabs/PlayScene/TileLayer/NoneTile"), nodes[order].gameObject.transform) as GameObject;
                        break;
                    case TileType.PassThrough:
                        go = Instantiate(Resources.Load("Prefabs/PlayScene/TileLayer/NoneTile"), nodes[order].gameObject.transform) as GameObject;
                        break;
                    case TileType.LightTile:
                        go = Instantiate(Resources.Load("Prefabs/PlayScene/TileLayer/LightTile"), nodes[order].gameObject.transform) as GameObject;
                        break;
                    case TileType.DarkTile:
                        go = Instantiate(Resources.Load("Prefabs/PlayScene/TileLayer/DarkTile"), nodes[order].gameObject.transform) as GameObject;
                        break;
                    default:
                        break;
                }
                go.transform.localPosition = Vector3.zero;
                nodes[order].type = tileItems[order];
                nodes[order].tile = go.GetComponent<Tile>();
                go.GetComponent<Tile>().node = nodes[order];
                go.GetComponent<Tile>().type = tileItems[order];
                if (go.GetComponent<SpriteRenderer>())
                {
                    var sr = go.GetComponent<SpriteRenderer>();
                    sr.sortingLayerName = "Default";
                    // Tiles get sorting order 0, the lowest of the orders set in this class.
                    sr.sortingOrder = 0;
                }
                if(LevelLoader.Instance.spawnerTileData.Contains(order))
                {
                    go.GetComponent<Tile>().IsSpawner = true;
                }
            }
        }
    }

    /// <summary>
    /// Returns one entry per non-null node, including null items for empty nodes.
    /// </summary>
    public List<Item> GetListItem()
    {
        var items = new List<Item>();
        foreach (var node in nodes)
        {
            if (node != null)
            {
                items.Add(node.item);
            }
        }
        return items;
    }

    /// <summary>
    /// Returns the board's own list rather than a copy, so changes through it affect the board.
    /// </summary>
    public List<Node> GetNodes()
    {
        return nodes;
    }

    /// <summary>
    /// Swaps the items' logical places and then their hierarchy. Each node's item slot is written
    /// through the old `item.node` links before those links are exchanged; after that, each item is
    /// reparented under its new node. SetParent keeps world position here, so nothing moves
    /// visually until something else animates it.
    /// </summary>
    void SwapItem(Item item1, Item item2)
    {
        item1.node.item = item2;
        item2.node.item = item1;

        var tmpNode = item1.node;
        item1.node = item2.node;
        item2.node = tmpNode;

        item1.transform.SetParent(item1.node.transform);
        item2.transform.SetParent(item2.node.transform);
    }

    /// <summary>
    /// Looks straight up from the monster's node. It returns the item above if that item is movable
    /// and not a monster. If the node above cannot store items but still holds one, the search
    /// continues upward from there. It returns null at the top edge or at any other blocker.
    /// </summary>
    Item GetCanSwapUpperItem(Item monster)
    {
        var upper = monster.node.TopNeighbor();
        if (upper != null && upper.item != null
            && upper.item.Movable() && !upper.item.IsMonster())
        {
            return upper.item;
        }
        if (upper != null && !upper.CanStoreItem() && upper.item != null)
        {
            return GetCanSwapUpperItem(upper.item);
        }
        return null;
    }

    /// <summary>
    /// Top-to-bottom items of one column, including nulls for empty nodes. A column outside the
    /// grid yields an empty list, because `GetNode` returns null there.
    /// </summary>
    public List<Item> ColumnItems(int column)
    {
        var res = new List<Item>();
        var row = LevelLoader.Instance.row;
        for (int i = 0; i < row; ++i)
        {
            if (GetNode(i, column) != null)
            {
                res.Add(GetNode(i, column).item);
            }
        }
        return res;
    }
    public List<Node> GetColumnNodes(int column)
    {
        var res = new List<Node>();
        var row = LevelLoader.Instance.row;
        for (int i = 0; i < row; ++i)
        {
            if (GetNode(i, column) != null)
            {
                res.Add(GetNode(i, column));
            }
        }
        return res;
    }
    /// <summary>
    /// Left-to-right items of one row, including nulls; a row outside the grid gives an empty list.
    /// </summary>
    public List<Item> RowItems(int row)
    {
        var res = new List<Item>();
        var column = LevelLoader.Instance.column;
        for (int i = 0; i < column; ++i)
        {
            if (GetNode(row, i) != null)
            {
                res.Add(GetNode(row, i).item);
            }
        }
        return res;
    }
    public List<Node> GetRowNodes(int row)
    {
        var res = new List<Node>();
        var column = LevelLoader.Instance.column;
        for (int i = 0; i < column; ++i)
        {
            if (GetNode(row, i) != null)
            {
                res.Add(GetNode(row, i));
            }
        }
        return res;
    }
    
    /// <summary>
    /// Items in the 3×3 block centred on the node, including the node's own item, clipped at the
    /// edges. A corner node yields 4 entries and an interior node yields 9.
    /// </summary>
    public List<Item> AroundItems(Node node)
    {
        var res = new List<Item>();
        for (int i = node.i - 1; i <= node.i + 1; ++i)
        {
            for (int j = node.j - 1; j <= node.j + 1; ++j)
            {
                if (GetNode(i, j) != null)
                {
                    res.Add(GetNode(i, j).item);
                }
            }
        }
        return res;
    }
    
    /// <summary>
    /// Same 3×3 clipped block as `AroundItems`, returning nodes instead of their items.
    /// </summary>
    public List<Node> GetAroundNodes(Node node)
    {
        var res = new List<Node>();
        for (int i = node.i - 1; i <= node.i + 1; ++i)
        {
            for (int j = node.j - 1; j <= node.j + 1; ++j)
            {
                if (GetNode(i, j) != null)
                {
                    res.Add(GetNode(i, j));
                }
            }
        }
        return res;
    }
    /// <summary>
    /// Nodes within Manhattan distance `radius` of the node. Each row's half-width is radius minus
    /// the row's distance from the centre. For radius 2 in the interior, the rows hold 1 + 3 + 5 +
    /// 3 + 1 = 13 nodes; radius 0 returns only the node itself.
    /// </summary>
    public List<Node> GetDiamondNodes(Node node, int radius)
    {
        var res = new List<Node>();
        for (int i = node.i - radius; i <= node.i + radius; ++i)
        {
            for (int j = 
                node.j - (radius - Mathf.Abs(node.i - i)); 
                j <= node.j + (radius - Mathf.Abs(node.i - i)); ++j)
            {
                if (GetNode(i, j) != null)
                {
                    res.Add(GetNode(i, j));
                }
            }
        }
        return res;
    }

    /// <summary>
    /// Walks down column j from row i and returns the world position of the first item found. It
    /// returns Vector3.zero once the walk reaches the bottom of the grid or a null node.
    /// </summary>
    private Vector3 ColumnFirstItemPosition(int i, int j)
    {
        var row = LevelLoader.Instance.row;
        var column = LevelLoader.Instance.column;
        if (GetNode(i, j) != null)
        {
            var item = GetNode(i, j).item;
            if (item != null)
            {
                return item.gameObject.transform.position;
            }
            return ColumnFirstItemPosition(i + 1, j);
        }
        return Vector3.zero;
    }

    public float NodeSize()
    {
        return nodeSize;
    }

    /// <summary>
    /// Flags every item in the list with `toBeCombine`; a null element would throw.
    /// </summary>
    public void SetItemsToBeCombine(List<Item> items)
    {
        foreach (var item in items)
        {
            item.toBeCombine = true;
        }
    }

    /// <summary>
    /// Moves the item from the node's source node into this node. If the move path has more than
    /// one point, it is reversed and stored as the item's drop path. Drop targets are then
    /// recomputed and new items are generated. The source node must hold an item, because its item
    /// is dereferenced without a check.
    /// </summary>
    public void GetSourceNodeRecurity(Node node)
    {
        Node pSource = node.GetSourceNode();
        if (pSource != null)
        {
            var columnTop = ColumnFirstItemPosition(0, pSource.j);
            List<Vector3> pMovePath = node.GetMovePath();
            // The source's layout position is appended when its transform position differs from
            // it, so the path can start from that point.
            if (pSource.transform.position != NodeLocalPosition(pSource.i, pSource.j))
            {
                pMovePath.Add(NodeLocalPosition(pSource.i, pSource.j));
            }
            node.item = pSource.item;
            node.item.gameObject.transform.SetParent(node.gameObject.transform);
            node.item.node = node;
            // Clearing the source only after the transfer keeps the item referenced by exactly one
            // node.
            pSource.item = null;
            if (pMovePath.Count > 1)
            {
                pMovePath.Reverse();
                node.item.dropPath = pMovePath;
            }
            SetDropTargets();
            GenerateNewItems(new Vector3(0, 0, 0));
        }
    }

    /// <summary>
    /// Counts every timebomb whose counter is above zero down by one and swaps its digit sprite.
    /// For example, a counter of 3 becomes 2 and loads "Textures/symbol/num2". A counter already at
    /// 0 stays at 0. The digit renderer is expected three children deep on the item.
    /// </summary>
    public void UpdateTimebomb()
    {
        for (var index = 0; index < nodes.Count; index++)
        {
            Node node = nodes[index];
            if(node == null || node.item == null || node.item.type != ItemType.Timebomb)
                continue;
            if (node.item.timebombNumber <= 0)
                continue;
            node.item.timebombNumber--;
            var timebombSp = node.item.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
            timebombSp.sprite = Resources.Load<GameObject>("Textures/symbol/num" + node.item.timebombNumber)
                .GetComponent<SpriteRenderer>().sprite;
        }
    }

    /// <summary>
    /// Row-major index shared by every layer list: i * column + j.
    /// </summary>
    int NodeOrder(int i, int j)
    {
        return i * LevelLoader.Instance.column + j;
    }
    
    /// <summary>
    /// Returns null for any coordinate outside the grid, for example (-1, 0). This is what lets the
    /// neighbourhood helpers clip at edges without their own bounds checks.
    /// </summary>
    public Node GetNode(int row, int column)
    {
        if (row < 0 || row >= LevelLoader.Instance.row
            || column < 0 || column >= LevelLoader.Instance.column)
        {
            return null;
        }
        return nodes[row * LevelLoader.Instance.column + column];
    }

    /// <summary>
    /// Lays the grid out centred on the origin, with row 0 at the top. For 9 columns of size 1, j =
    /// 0 gives x = -4 and j = 8 gives x = 4. For 9 rows, i = 0 gives y = 4 and i = 8 gives y = -4.
    /// </summary>
    public Vector3 NodeLocalPosition(int i, int j)
    {
        var nodeWidth = nodeSize;
        var nodeHeight = nodeSize;
        var row = LevelLoader.Instance.row;
        var column = LevelLoader.Instance.column;
        Vector3 topLeftPos = Vector3.zero;
        topLeftPos = new Vector3(-(column - 1) * nodeWidth / 2, (row - 1) * nodeHeight / 2, 0);
        var noddleX = topLeftPos.x + j * nodeWidth;
        var noddleY = topLeftPos.y - i * nodeHeight;
        return new Vector3(noddleX, noddleY, 0);
    }

    /// <summary>
    /// Converts every cookie of the given color to `changeTo` and records it in the shared
    /// `changeItemsList`.
    /// </summary>
    public void ChangeBoardCookiesType(ItemType changeTo, int color)
    {
        foreach(var node in nodes)
        {
            if (node != null && node.item != null && node.item.IsCookie() &&
                node.item.color == color)
            {
                changeItemsList.Add(node.item);
                node.item.ChangeType(changeTo);
            }
        }
    }

    /// <summary>
    /// Does nothing if this rainbow is already being destroyed; otherwise it starts the coroutine,
    /// which checks the flag again.
    /// </summary>
    public void RainbowWithBreaker(Item rainbow, ItemType changeTo, int color, Item swapItem = null)
    {
        if (rainbow.rainbowDestroying)
        {
            return;
        }

        StartCoroutine(RainbowWithBreakerCoroutine(rainbow, changeTo, color, swapItem));
    }

    /// <summary>
    /// Lifts the rainbow and collects same-colored targets. It then fires one trail about every
    /// 0.08 s to a random remaining target, converting that target when the trail lands. After a
    /// delay, it destroys all collected items in random order and runs `FindMatches`.
    /// </summary>
    IEnumerator RainbowWithBreakerCoroutine(Item rainbow, ItemType changeTo, int color, Item swapItem = null)
    {
        if (rainbow.rainbowDestroying)
            yield break;

        rainbow.rainbowDestroying = true;
        inRainbowDestroy = true;
        var goRainbowSprite = rainbow.ChildSpriteGameObject;
        // When there is no child sprite the coroutine exits, clearing both flags again.
        if (goRainbowSprite == null)
        {
            rainbow.rainbowDestroying = false;
            inRainbowDestroy = false;
            yield break;
        }
        
        // Order 99 on the "UI" layer draws the rainbow sprite above the board while it floats up.
        rainbow.SetChildSpriteSortingOrder(99);
        rainbow.SetChildSpriteLayer("UI");

        float yOffset = rainbow.transform.position.y+0.5f;
        // Tweens the rainbow 0.5 units upward over `rainbowMoveUpTime` and waits `waitTime` before
        // the trails start.
        rainbow.transform.DOMoveY(yOffset, rainbowMoveUpTime).SetEase(Ease.InOutSine);

        yield return Yielders.GetWaitForSeconds(waitTime);

        Vector3 rainbowPosition = rainbow.transform.position;
        var effectFashe = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fashe", Vector3.zero, goRainbowSprite.transform);
        bool footclothSpread = false;
        // Footcloth spreads to every hit node if either the rainbow's node or the swapped item's
        // node has footcloth.
        if(rainbow.node.footcloth != null || (swapItem != null && swapItem.node.footcloth != null))
        {
            footclothSpread = true;
        }
        foreach (var node in nodes)
        {
            if (node != null && node.item != null)
            {
                // Without a breaker or rainbow-breaker swap, only cookies of the color qualify.
                // With one, same-colored breakers, butterflies, timebombs and eggs are also
                // collected.
                if (node.item.IsCookie() || (swapItem != null && (swapItem.IsBreaker() || swapItem.IsRainbowBreaker())))
                {
                    if (node.item.color == color && 
                        (node.item.IsCookie() || node.item.IsBreaker() || node.item.IsButterfly() || node.item.IsTimebomb() || node.item.IsEgg()))
                    {
                        // `changeItemsList` is shared and is not cleared here, so items already in
                        // it also take part in this run.
                        changeItemsList.Add(node.item);
                    }
                }
            }
        }
        GameObject effectFlyend = null;
        // When nothing was collected, the rainbow, the swap item and the effects are finished at
        // once, with no fly phase.
        if (Util.IsNullOrEmpty(changeItemsList))
        {
            Destroy(effectFashe);
            effectFlyend = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fly_end", rainbow.transform.position);
            effectFlyend.transform.position = rainbow.transform.position;
            if (rainbow != null)
            {
                rainbow.Destroy(true);
                rainbowPosition = rainbow.transform.position;
            }

            AudioManager.Instance.PlaySound("Sound/sound_tool_same_blast_2");
            ParticleManager.Instance.SpawnParticle("Effects/Common/effect_rainbow_blast", rainbowPosition);
            
            if (swapItem != null)
            {
                swapItem.Destroy();
            }
            FindMatches();
            inRainbowDestroy = false;
            yield break;
        }

        // Copies the targets so the fly phase can consume its copy while `changeItemsList` keeps
        // the full set for the destroy phase.
        var changeTypeList = new List<Item>();
        var flyTrailItems = new List<Transform>();
        for(int i = 0; i < changeItemsList.Count; i++)
            changeTypeList.Add(changeItemsList[i]);

        int counter  =0;
        float timer = 0;
        float flySpeed = 19f;
        float timeInterval = 0.08f;
        while (changeTypeList.Count > 0)
        {
            timer += Time.deltaTime;
            // Fires at most one trail when the accumulated frame time exceeds 0.08 s; at 60 fps
            // that is roughly every fifth frame.
            if(timer >timeInterval)
            {
                timer = 0;
                var item = changeTypeList[Random.Range(0, changeTypeList.Count)];
                var node = item.node;
                changeTypeList.Remove(item);
                if (item == null)
                {
                    continue;
                }
                if (rainbow != null)
                {
                    rainbowPosition = rainbow.transform.position;
                }
                var flyTrail = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fly1", rainbow.transform.position);
                // The fly sound plays on every second trail: the 1st, 3rd, 5th and so on.
                if (flyTrailItems.Count % 2 == 0)
                {
                    AudioManager.Instance.PlaySound("Sound/sound_rainbow_fly");
                }
                flyTrailItems.Add(flyTrail.transform);
                float distance = Vector3.Distance(flyTrail.transform.position, item.transform.position);
                // Trails travel at 19 units per second, so a target 3.8 units away is reached in
                // 0.2 s.
                float duration = distance / flySpeed;
                Vector3 dir = item.transform.position- flyTrail.transform.position;
                dir =dir.normalized;
                flyTrail.transform.DOMove(item.transform.position, duration).SetEase(easyTypeSameFlyTrail).OnComplete(()=>
                {
                    
                    var hitEffect =
                        ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_shouji", item.transform.position);

                    // Butterflies, timebombs and eggs receive the hit effect but keep their type;
                    // they are still destroyed later.
                    if (item != null && !item.IsButterfly() && !item.IsTimebomb() && !item.IsEgg())
                    {
                        item.ChangeType(changeTo);
                    }

                    Destroy(hitEffect, 3.5f);

                    Destroy(flyTrail, 2f);

                    if (footclothSpread && node != null) node.FootclothSpread();
                });

                // After launching a trail, the loop yields an extra frame before the next frame's
                // yield.
                yield return null;
            }
            yield return null;
            counter++;
        }

        // Waits `rainbowDestroyDelay` after the last launch, which gives trails time to land
        // before their targets are destroyed.
        yield return Yielders.GetWaitForSeconds(rainbowDestroyDelay);
        Destroy(effectFashe);
        effectFlyend = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fly_end", rainbow.transform.position);
        effectFlyend.transform.position = rainbow.transform.position;
        if (rainbow != null)
        {
            rainbow.Destroy(true);
            rainbowPosition = rainbow.transform.position;
        }

        AudioManager.Instance.PlaySound("Sound/sound_tool_same_blast_2");
        ParticleManager.Instance.SpawnParticle("Effects/Common/effect_rainbow_blast", 
            rainbowPosition);

        while (changeItemsList.Count > 0)
        {
            var item = changeItemsList[Random.Range(0, changeItemsList.Count)];
            changeItemsList.Remove(item);
            // Bomb breakers are switched to their second-bomb state before being destroyed.
            if (item.IsBombBreaker())
            {
                item.SetToSecondBomb();
            }
            item.Destroy(item);
            if (item.node != null)
            {
                item.node.Blur();
            }
            // Destroys one collected item every 0.09 s, so 10 items take about 0.9 s.
            yield return Yielders.GetWaitForSeconds(0.09f);
        }

        if (swapItem != null)
        {
            swapItem.Destroy();
        }

        // Matching resumes only after `rainbowDestroyDelay2`, and `inRainbowDestroy` is cleared
        // last.
        yield return Yielders.GetWaitForSeconds(rainbowDestroyDelay2);
        FindMatches();
        inRainbowDestroy = false;
    }

    /// <summary>
    /// Like `RainbowWithBreaker`, it returns immediately if this rainbow is already being
    /// destroyed; otherwise it starts the no-partner coroutine.
    /// </summary>
    public void RainbowWithNothing(Item rainbow)
    {
        if (rainbow.rainbowDestroying)
        {
            return;
        }
        StartCoroutine(RainbowWithNothingCoroutine(rainbow));
    }
}
