/*
 * Represents one cell of a grid board at row i and column j, holding the cell's tile, overlays and
 * current item. It creates item GameObjects from ItemType values using per-cell level data looked
 * up by the row-major index OrderOnBoard. Match searches walk outward along the row and column
 * through board.GetNode and return this node's reusable list fields, so each result is overwritten
 * by the next search on the same node. The fill methods walk upward from a cell to decide where
 * its item comes from and which positions the falling item passes. The explode methods remove
 * overlays or step them down one level and report them to the board.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Threading;

public class Node : MonoBehaviour
{
    /// <summary>
    /// Assigned from outside rather than in the inspector; every neighbor lookup, match walk and
    /// position call goes through board, so it must be set before any of them run.
    /// </summary>
    [HideInInspector] public Board board = null;
    /// <summary>
    /// CanStoreItem, CanGoThrough and IsSpawner all read this tile; only LightTile and DarkTile
    /// cells may hold items.
    /// </summary>
    [HideInInspector] public Tile tile = null;
    public TileType type = TileType.None;
    /// <summary>
    /// Row index, growing downward: TopNeighbor is i - 1, and the upward walks count it down to 0.
    /// </summary>
    public int i;
    /// <summary>
    /// Column index, growing to the right: leftNeighbor is j - 1, and the row walks stop at 0 and
    /// at board.Column.
    /// </summary>
    public int j;
    /// <summary>
    /// Overlay components, where non-null means the overlay is present. FootclothSpread refuses
    /// cells with a lock, oil or jelly, CanFillDown stops its upward walk at a lock or oil, and the
    /// explode methods downgrade or clear them.
    /// </summary>
    public Jelly jelly = null;
    public Footcloth footcloth = null;
    public Item item = null;
    public Oil oil = null;
    public Lock lockScript = null;
    public bool preConquer = false;
    public bool leftBar = false;
    public bool rightBar = false;
    public bool topBar = false;
    /// <summary>
    /// Read only by CanFillDown, where a bar on a cell ends the upward walk as a blocker.
    /// </summary>
    public bool bottomBar = false;
    public Transform cacheTransform;
    /// <summary>
    /// Optional overlay that Blur switches on and animates; when it is null, Blur does nothing.
    /// </summary>
    public GameObject goBlur = null;

    private void Awake()
    {
        cacheTransform = transform;
    }
    void Start()
    {
    }

    void Update()
    {
        
    }

    public Vector3 WorldPosition()
    {
        // Delegates to the board's NodeLocalPosition for this cell, the same call GetMovePath uses
        // for each point of a fall path.
        return board.NodeLocalPosition(i , j);
    }

    public int OrderOnBoard()
    {
        // Row-major flat index into the level loader's per-cell tables: with 9 columns, cell (2,3)
        // gives 2 * 9 + 3 = 21. It uses LevelLoader's column count rather than board.Column, so
        // the two must agree for the index to name this cell.
        return i * LevelLoader.Instance.column + j;
    }

    #region Node Neighbor
    /// <summary>
    /// The eight neighbor getters return whatever board.GetNode gives for the offset cell; callers
    /// in this class test the result for null before using it and treat null as no cell.
    /// </summary>
    public Node TopNeighbor () {
		return board.GetNode (i - 1, j);
	}

	public Node BottomNeighbor () {
		return board.GetNode (i + 1, j);
	}

	public Node leftNeighbor () {
		return board.GetNode (i, j - 1 );
	}

	public Node RightNeighbor () {
		return board.GetNode (i, j + 1);
	}

	internal Node TopLeftNeighbor () {
		return board.GetNode (i - 1, j - 1);
	}

	public Node TopRightNeighbor () {
		return board.GetNode (i - 1, j + 1);
	}

	public Node BottomLeftNeighbor () {
		return board.GetNode (i + 1, j - 1);
	}

	public Node BottomRightNeighbor () {
		return board.GetNode (i + 1, j + 1);
	}
    #endregion Node Neighbor

    /// <summary>
    /// Puts a footcloth on this cell and counts it against the level target. It refuses a destroyed
    /// node, a tile that can't store items, a cell already covered, a cell with a lock, oil or
    /// jelly, and a cell whose item is a stone or hard stone. Any other item, or none, is allowed.
    /// </summary>
    public void FootclothSpread()
    {
        //General
        if (this == null || !CanStoreItem() || footcloth != null)
        {
            return;
        }
        if (lockScript != null || oil != null || jelly != null)
        {
            return;
        }
        if (item != null)
        {
            if (item.IsStone() || item.IsHardStone())
            {
                return;
            }
        }

        // The footcloth is created as a child of this node at its origin and drawn at the
        // footcloth sorting order. The Footcloth component added here is what later calls see as
        // the cell already being covered.
        GameObject goFootcloth = Instantiate(Resources.Load("Prefabs/Items/footcloth"), transform) as GameObject;
        goFootcloth.transform.localPosition = Vector3.zero;
        goFootcloth.GetComponent<SpriteRenderer>().sortingOrder = SortingOrders.S_Footcloth;
        footcloth = goFootcloth.AddComponent<Footcloth>();

        // Each new footcloth lowers the remaining footcloth target by one, stopping at zero. The
        // target panel is refreshed even when the amount was already zero.
        GameTarget gameTarget = LevelLoader.Instance.gameTargetData.Find(a => a.type == TargetType.Footcloth);
        if (gameTarget.amount > 0)
        {
            gameTarget.amount--;
        }
        board.targetUI.UpdateTargetAmount();
    }

    public void GenerateItemRandomByList(List<ItemType> list)
    {
        // Picks uniformly. Random.Range with int bounds excludes the maximum, so the index runs
        // from 0 to list.Count - 1, and the list must not be empty.
        ItemType itemType = list[UnityEngine.Random.Range(0, list.Count)];
        GenerateItem(itemType);
    }

    /// <summary>
    /// Dispatches a level item type to a creator. CookieRandom goes to the color-aware random
    /// GenerateItem, None does nothing, and every other listed type goes to InstantiateItem(type).
    /// Types missing from this switch, such as EggRandom, create nothing here even though
    /// InstantiateItem handles them.
    /// </summary>
    public void GenerateItem(ItemType type)
    {
        switch (type)
        {
            case ItemType.None:
                break;
            case ItemType.CookieRandom:
                GenerateItem();
                break;
            //Cookies
            case ItemType.Cookie1:
            case ItemType.Cookie1ColumnBreaker:
            case ItemType.Cookie1RowBreaker:
            case ItemType.Cookie1BombBreaker:
            case ItemType.Cookie2:
            case ItemType.Cookie2ColumnBreaker:
            case ItemType.Cookie2RowBreaker:
            case ItemType.Cookie2BombBreaker:
            case ItemType.Cookie3:
            case ItemType.Cookie3ColumnBreaker:
            case ItemType.Cookie3RowBreaker:
            case ItemType.Cookie3BombBreaker:
            case ItemType.Cookie4:
            case ItemType.Cookie4ColumnBreaker:
            case ItemType.Cookie4RowBreaker:
            case ItemType.Cookie4BombBreaker:
            case ItemType.Cookie5:
            case ItemType.Cookie5ColumnBreaker:
            case ItemType.Cookie5RowBreaker:
            case ItemType.Cookie5BombBreaker:
            case ItemType.Cookie6:
            case ItemType.Cookie6ColumnBreaker:
            case ItemType.Cookie6RowBreaker:
            case ItemType.Cookie6BombBreaker:
            case ItemType.CookieRainbow:
                InstantiateItem(type);
                break;
            case ItemType.Chocolate:
            case ItemType.Chocolate1Layer:
            case ItemType.Chocolate2Layer:
            case ItemType.Chocolate3Layer:
            case ItemType.Chocolate4Layer:
            case ItemType.Chocolate5Layer:
            case ItemType.Chocolate6Layer:
                InstantiateItem(type);
                break;

            case ItemType.Stone1Layer:
            case ItemType.Stone2Layer:
            case ItemType.Stone3Layer:
            case ItemType.Stone4Layer:
            case ItemType.Stone5Layer:
            case ItemType.StoneOil:
            case ItemType.MoveStaticStone1:
            case ItemType.MoveStaticStone2:
            case ItemType.MoveStaticStone3:
            case ItemType.MoveStaticStone4:
            case ItemType.MoveStaticStone5:
                InstantiateItem(type);
                break;
            case ItemType.Coconut1Layer:
            case ItemType.Coconut2Layer:
            case ItemType.Coconut3Layer:
            case ItemType.Coconut4Layer:
            case ItemType.Coconut5Layer:
                InstantiateItem(type);
                break;
            case ItemType.Cat1:
            case ItemType.Cat2:
                InstantiateItem(type);
                break;
            case ItemType.Monster:
                InstantiateItem(type);
                break;
            case ItemType.Butterfly1:
            case ItemType.Butterfly2:
            case ItemType.Butterfly3:
            case ItemType.Butterfly4:
            case ItemType.Butterfly5:
            case ItemType.Butterfly6:
                InstantiateItem(type);
                break;
            case ItemType.Egg1:
            case ItemType.Egg2:
            case ItemType.Egg3:
            case ItemType.Egg4:
            case ItemType.Egg5:
            case ItemType.Egg6:
            case ItemType.Timebomb:
                InstantiateItem(type);
                break;
            case ItemType.HardStone:
            case ItemType.Factory:
            case ItemType.Cake:
            case ItemType.FireflyBox:
                InstantiateItem(type);
                break;
        }
    }

	/// <summary>
	/// Builds a layered item from a sprite whose path ends in layerNumber, then wires it to this
	/// node. A layerNumber of -1 creates nothing. Cakes pick a quadrant sprite from the cell's
	/// cakePart; other types put Configure.typePrefixDict[type] before the number. Unlike
	/// InstantiateItem(type), the object sits at local z 0 and gets an Animator with the col0
	/// controller when it has none.
	/// </summary>
	public void InstantiateItem(ItemType type ,int color , int layerNumber)
    {
        GameObject goItem = null;

        int order = OrderOnBoard();
        if (layerNumber != -1)
        {
            if (type == ItemType.Cake)
            {
                // cakePart 0 to 3 picks the quadrant; for example, cakePart 2 with layerNumber 1
                // loads cake_left_bottom1. Any other cakePart leaves goItem null, and the method
                // returns without creating anything.
                ItemData itemData = LevelLoader.Instance.itemDetailedInfomation[order];
                if (itemData.cakePart == 0)
                {
                    goItem = ResourceManager.CreateSprite("Textures/symbol/cake_left_top" + layerNumber, 3);
                }
                else if(itemData.cakePart == 1)
                {
                    goItem = ResourceManager.CreateSprite("Textures/symbol/cake_right_top" + layerNumber, 3);
                }
                else if(itemData.cakePart == 2)
                {
                    goItem = ResourceManager.CreateSprite("Textures/symbol/cake_left_bottom" + layerNumber, 3);
                }
                else if(itemData.cakePart == 3)
                {
                    goItem = ResourceManager.CreateSprite("Textures/symbol/cake_right_bottom" + layerNumber, 3);
                }
            }
            else
            {
                goItem = ResourceManager.CreateSprite(Configure.typePrefixDict[type] + layerNumber, 3);
            }
        }
        // Reached with null when layerNumber is -1 or cakePart is out of range, leaving this.item
        // unchanged.
        if (goItem == null)
        {
            return;
        }
        goItem.transform.SetParent(transform);
        goItem.transform.localPosition = Vector3.zero;

        Item item = goItem.AddComponent<Item>();
        goItem.AddComponent<BoxCollider2D>();
        if (goItem.GetComponent<Animator>() == null)
        {
            Animator animator = goItem.AddComponent<Animator>();
            animator.runtimeAnimatorController = Resources.Load("Animations/col0", typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
        }
        item.type = type;
        item.node = this;
        item.color = color;
        item.layerNumber = layerNumber;
        // The local item hides the field, hence this.item; the node points at the new object only
        // after its Item fields are filled in.
        this.item = item;
    }

    /// <summary>
    /// Builds a Spine-animated object for the caller: an empty root named Item with a 1.28 by 1.28
    /// collider, and the prefab at path as its child. The skin is applied to the live skeleton and
    /// also kept as the initial skin name, and animName loops on track 0. The root is not parented
    /// to this node and gets no Item component.
    /// </summary>
    public GameObject InstantiateSpineGameObject(string path, string skinName, string animName)
    {
        GameObject goItem = new GameObject("Item");
        BoxCollider2D bc2d = goItem.AddComponent<BoxCollider2D>();
        bc2d.size = new Vector2(1.28f, 1.28f);

        GameObject goItemInner = Instantiate(Resources.Load(path), goItem.transform) as GameObject;
        Spine.Unity.SkeletonAnimation skeletonAnim = goItemInner.GetComponent<Spine.Unity.SkeletonAnimation>();
        skeletonAnim.initialSkinName = skinName;
        skeletonAnim.Skeleton.SetSkin(skinName);
        skeletonAnim.AnimationState.SetAnimation(0, animName, true);
        return goItem;
    }

    /// <summary>
    /// Creates the item for one type and makes it this node's item. The cell's ItemData is read
    /// first from LevelLoader by OrderOnBoard, so the level data needs an entry for this cell even
    /// for plain cookies. Breakers and the rainbow cookie are built by CreateItemGameObject and
    /// return at once. Other branches only produce goItem and color, and the shared block after the
    /// switch parents, names and wires the object. Types without a branch create nothing.
    /// </summary>
    public void InstantiateItem(ItemType type)
    {
        GameObject goItem = null;

        // color stays 0 for stones, coconuts, chocolates, cakes, hard stones and firefly boxes.
        // Cookies, butterflies, eggs, cats and timebombs use 1 to 6, Monster uses 99, and Factory
        // uses itemData.color + 1.
        int color = 0;

        int order = OrderOnBoard();
        ItemData itemData = LevelLoader.Instance.itemDetailedInfomation[order];
        switch (type)
        {
            case ItemType.None:
                break;

            case ItemType.CookieRainbow:
                // Breaker and rainbow objects are fully built and assigned to this.item inside
                // CreateItemGameObject, so these cases return and skip the shared setup below.
                goItem = CreateItemGameObject(type, color);
                return;
            //  Cookies
            case ItemType.Cookie1:
                // Plain cookie prefabs are numbered from 0, one below their color: Cookie1 loads
                // f0 with color 1, and Cookie6 loads f5 with color 6.
                goItem = GameObject.Instantiate<GameObject>((GameObject)ResMgr.GetInstance().LoadAssetSync("Prefabs/Cookies/f0"));
                color = 1;
                break;
            case ItemType.Cookie1BombBreaker:
                color = 1;
                goItem = CreateItemGameObject(type, color);
                return;
            case ItemType.Cookie1ColumnBreaker:
                color = 1;
                goItem = CreateItemGameObject(type, color);
                return;
            case ItemType.Cookie1RowBreaker:
                color = 1;
                goItem = CreateItemGameObject(type, color);
                return;
            case ItemType.Cookie2:
                goItem = GameObject.Instantiate<GameObject>((GameObject)ResMgr.GetInstance().LoadAssetSync("Prefabs/Cookies/f1"));
                color = 2;
                break;
            case ItemType.Cookie2BombBreaker:
                color = 2;
                goItem = CreateItemGameObject(type, color);
                return;
            case ItemType.Cookie2ColumnBreaker:
                color = 2;
                goItem = CreateItemGameObject(type, color);
                return;
            case ItemType.Cookie2RowBreaker:
                color = 2;
                goItem = CreateItemGameObject(type, color);
                return;
            case ItemType.Cookie3:
                goItem = GameObject.Instantiate<GameObject>((GameObject)ResMgr.GetInstance().LoadAssetSync("Prefabs/Cookies/f2"));
                color = 3;
                break;
            case ItemType.Cookie3BombBreaker:
                color = 3;
                goItem = CreateItemGameObject(type, color);
                return;
            case ItemType.Cookie3ColumnBreaker:
                color = 3;
                goItem = CreateItemGameObject(type, color);
                return;
            case ItemType.Cookie3RowBreaker:
                color = 3;
                goItem = CreateItemGameObject(type, color);
                return;
            case ItemType.Cookie4:
                goItem = GameObject.Instantiate<GameObject>((GameObject)ResMgr.GetInstance().LoadAssetSync("Prefabs/Cookies/f3"));
                color = 4;
                break;
            case ItemType.Cookie4BombBreaker:
                color = 4;
                goItem = CreateItemGameObject(type, color);
                return;
            case ItemType.Cookie4ColumnBreaker:
                color = 4;
                goItem = CreateItemGameObject(type, color);
                return;
            case ItemType.Cookie4RowBreaker:
                color = 4;
                goItem = CreateItemGameObject(type, color);
                return;
            case ItemType.Cookie5:
                goItem = GameObject.Instantiate<GameObject>((GameObject)ResMgr.GetInstance().LoadAssetSync("Prefabs/Cookies/f4"));
                color = 5;
                break;
            case ItemType.Cookie5BombBreaker:
                color = 5;
                goItem = CreateItemGameObject(type, color);
                return;
            case ItemType.Cookie5ColumnBreaker:
                color = 5;
                goItem = CreateItemGameObject(type, color);
                return;
            case ItemType.Cookie5RowBreaker:
                color = 5;
                goItem = CreateItemGameObject(type, color);
                return;
            case ItemType.Cookie6:
                goItem = GameObject.Instantiate<GameObject>((GameObject)ResMgr.GetInstance().LoadAssetSync("Prefabs/Cookies/f5"));
                color = 6;
                break;
            case ItemType.Cookie6BombBreaker:
                color = 6;
                goItem = CreateItemGameObject(type, color);
                return;
            case ItemType.Cookie6ColumnBreaker:
                color = 6;
                goItem = CreateItemGameObject(type, color);
                return;
            case ItemType.Cookie6RowBreaker:
                color = 6;
                goItem = CreateItemGameObject(type, color);
                return;
            case ItemType.Stone1Layer:
                goItem = Instantiate(Resources.Load("Prefabs/Items/stone1")) as GameObject;
                break;
            case ItemType.Stone2Layer:
                goItem = Instantiate(Resources.Load("Prefabs/Items/stone2")) as GameObject;
                break;
            case ItemType.Stone3Layer:
                goItem = Instantiate(Resources.Load("Prefabs/Items/stone3")) as GameObject;
                break;
            case ItemType.Stone4Layer:
                goItem = Instantiate(Resources.Load("Prefabs/Items/stone4")) as GameObject;
                break;
            case ItemType.Stone5Layer:
                goItem = Instantiate(Resources.Load("Prefabs/Items/stone5")) as GameObject;
                break;

            case ItemType.MoveStaticStone1:
            case ItemType.MoveStaticStone2:
            case ItemType.MoveStaticStone3:
            case ItemType.MoveStaticStone4:
            case ItemType.MoveStaticStone5:
                {
                    // The layer digit is read from the last character of the enum name. For
                    // example, MoveStaticStone3 gives 3 and loads move_static_stone3, which relies
                    // on the suffix being a single digit.
                    string moveStaticStoneName = Enum.GetName(typeof(ItemType), type);
                    int index = int.Parse(moveStaticStoneName[moveStaticStoneName.Length - 1].ToString());
                    goItem = Instantiate(Resources.Load("Prefabs/Items/move_static_stone" + index)) as GameObject;
                    break;
                }

            case ItemType.StoneOil:
                goItem = Instantiate(Resources.Load("Prefabs/Items/stone_oil")) as GameObject;
                break;

            case ItemType.Coconut1Layer:
                // Coconut layers load the move_stone prefab with the same layer number.
                goItem = Instantiate(Resources.Load("Prefabs/Items/move_stone1")) as GameObject;
                break;
            case ItemType.Coconut2Layer:
                goItem = Instantiate(Resources.Load("Prefabs/Items/move_stone2")) as GameObject;
                break;
            case ItemType.Coconut3Layer:
                goItem = Instantiate(Resources.Load("Prefabs/Items/move_stone3")) as GameObject;
                break;
            case ItemType.Coconut4Layer:
                goItem = Instantiate(Resources.Load("Prefabs/Items/move_stone4")) as GameObject;
                break;
            case ItemType.Coconut5Layer:
                goItem = Instantiate(Resources.Load("Prefabs/Items/move_stone5")) as GameObject;
                break;

            case ItemType.Chocolate1Layer:
                // Chocolate layers 1 and 2 load from the symbol texture folder, while layers 3 to
                // 6 load from the item prefabs.
                goItem = Instantiate(Resources.Load("Textures/symbol/chocolate1")) as GameObject;
                break;
            case ItemType.Chocolate2Layer:
                goItem = Instantiate(Resources.Load("Textures/symbol/chocolate2")) as GameObject;
                break;
            case ItemType.Chocolate3Layer:
                goItem = Instantiate(Resources.Load("Prefabs/Items/chocolate_3")) as GameObject;
                break;
            case ItemType.Chocolate4Layer:
                goItem = Instantiate(Resources.Load("Prefabs/Items/chocolate_4")) as GameObject;
                break;
            case ItemType.Chocolate5Layer:
                goItem = Instantiate(Resources.Load("Prefabs/Items/chocolate_5")) as GameObject;
                break;
            case ItemType.Chocolate6Layer:
                goItem = Instantiate(Resources.Load("Prefabs/Items/chocolate_6")) as GameObject;
                break;

            case ItemType.Cat1:
                goItem = Instantiate(Resources.Load("Prefabs/Items/f12")) as GameObject;
                color = 1;
                break;
            case ItemType.Cat2:
                goItem = Instantiate(Resources.Load("Prefabs/Items/f13")) as GameObject;
                color = 2;
                break;

            case ItemType.Monster:
                goItem = Instantiate(Resources.Load("Prefabs/Items/CW_mmc")) as GameObject;
                // Color 99 never equals a cookie's color of 1 to 6, so the color comparisons in
                // the match walks don't pair a monster with a cookie.
                color = 99;
                break;

            case ItemType.Butterfly1:
                // Butterfly prefabs are fish0 to fish5, again one below colors 1 to 6.
                goItem = Instantiate(Resources.Load("Prefabs/Items/fish0")) as GameObject;
                color = 1;
                break;
            case ItemType.Butterfly2:
                goItem = Instantiate(Resources.Load("Prefabs/Items/fish1")) as GameObject;
                color = 2;
                break;
            case ItemType.Butterfly3:
                goItem = Instantiate(Resources.Load("Prefabs/Items/fish2")) as GameObject;
                color = 3;
                break;
            case ItemType.Butterfly4:
                goItem = Instantiate(Resources.Load("Prefabs/Items/fish3")) as GameObject;
                color = 4;
                break;
            case ItemType.Butterfly5:
                goItem = Instantiate(Resources.Load("Prefabs/Items/fish4")) as GameObject;
                color = 5;
                break;
            case ItemType.Butterfly6:
                goItem = Instantiate(Resources.Load("Prefabs/Items/fish5")) as GameObject;
                color = 6;
                break;

            case ItemType.EggRandom:
                // Random.Range(1, 7) gives a color from 1 to 6, and the prefab index is color - 1.
                // After setup, the type is rewritten to the matching EggN.
                color = UnityEngine.Random.Range(1, 7);
                goItem = Instantiate(Resources.Load("Prefabs/Items/egg" + (color - 1))) as GameObject;
                break;
            case ItemType.Egg1:
                goItem = Instantiate(Resources.Load("Prefabs/Items/egg0")) as GameObject;
                color = 1;
                break;
            case ItemType.Egg2:
                goItem = Instantiate(Resources.Load("Prefabs/Items/egg1")) as GameObject;
                color = 2;
                break;
            case ItemType.Egg3:
                goItem = Instantiate(Resources.Load("Prefabs/Items/egg2")) as GameObject;
                color = 3;
                break;
            case ItemType.Egg4:
                goItem = Instantiate(Resources.Load("Prefabs/Items/egg3")) as GameObject;
                color = 4;
                break;
            case ItemType.Egg5:
                goItem = Instantiate(Resources.Load("Prefabs/Items/egg4")) as GameObject;
                color = 5;
                break;
            case ItemType.Egg6:
                goItem = Instantiate(Resources.Load("Prefabs/Items/egg5")) as GameObject;
                color = 6;
                break;

            case ItemType.Timebomb:
                // A level color of -1 means a random color; otherwise the level's color is used.
                // The prefab is then timer_bomb(color - 1).
                if (itemData.color == -1) {
                    color = UnityEngine.Random.Range(1, 7);
                } else{
                    color = itemData.color;
                }
                goItem = Instantiate(Resources.Load("Prefabs/Items/timer_bomb" + (color - 1))) as GameObject;
                // The countdown is parsed as an int from the level's matrix at this row and
                // column; a value that isn't a number throws out of this method.
                string val = LevelLoader.Instance.timebommValueMatrix[i][j];
                int bombTime = 0;
                try
                {
                    bombTime = int.Parse(val);
                }
                catch(Exception)
                {
                    throw;
                }
                // A temporary sprite object for the number, for example num12 for a value of 12,
                // only lends its sprite to the bomb's num child and is destroyed right after.
                GameObject goTimebomm = ResourceManager.CreateSprite("Textures/symbol/num" + bombTime);

                goItem.transform.Find("timer_bomb/bomb_timer_frame/num").GetComponent<SpriteRenderer>().sprite = goTimebomm.GetComponent<SpriteRenderer>().sprite;
                Destroy(goTimebomm);
                break;

            case ItemType.Chocolate:
                // If the node already has an item, that item's layerNumber is reused; otherwise
                // the level's layerNumber for this cell is used. For example, layer 3 loads
                // chocolate3.
                if(item == null)
                    goItem = ResourceManager.CreateSprite("Textures/symbol/chocolate" + itemData.layerNumber);
                else
                    goItem = ResourceManager.CreateSprite("Textures/symbol/chocolate" + item.layerNumber);

                break;

            case ItemType.Factory:
                goItem = ResourceManager.CreateSprite("Sprites/basket_frame");
                // Level colors are one lower than item colors here: itemData.color 0 gives color 1
                // and the child sprite basket0_3, which is attached to the frame.
                color = itemData.color + 1;
                ResourceManager.CreateSprite("Sprites/basket" + (color - 1) + "_3", goItem.transform, 4);
                break;

            case ItemType.Cake:
                // The cake quadrant comes from cakePart 0 to 3 and always uses the layer-3 sprite.
                // Any other cakePart leaves goItem null, so nothing is created.
                if (itemData.cakePart == 0)
                {
                    goItem = ResourceManager.CreateSprite("Textures/symbol/cake_left_top" + 3);
                }
                else if (itemData.cakePart == 1)
                {
                    goItem = ResourceManager.CreateSprite("Textures/symbol/cake_right_top" + 3);
                }
                else if (itemData.cakePart == 2)
                {
                    goItem = ResourceManager.CreateSprite("Textures/symbol/cake_left_bottom" + 3);
                }
                else if (itemData.cakePart == 3)
                {
                    goItem = ResourceManager.CreateSprite("Textures/symbol/cake_right_bottom" + 3);
                }

                break;

            case ItemType.HardStone:
                goItem = ResourceManager.CreateSprite("Sprites/hardstone" + itemData.layerNumber);
                break;

            case ItemType.FireflyBox:
                goItem = Instantiate(Resources.Load("Prefabs/Items/symbol_firfly_box")) as GameObject;
                // Children from index layerNumber upward are hidden, leaving the first layerNumber
                // children visible. For example, with layerNumber 2 and 5 children, children 2, 3
                // and 4 are turned off. This loop's i hides the row field.
                for (int i = itemData.layerNumber; i < goItem.transform.childCount; i++)
                {
                    Transform child = goItem.transform.GetChild(i);
                    child.gameObject.SetActive(false);
                }

                break;
        }

        // Shared setup for every object built in the switch: parented to this node at local z 9,
        // named after its type, given an Item and a BoxCollider2D if the prefab lacks them, and
        // wired to this node with the chosen color and type.
        if (goItem != null)
        {
            try
            {
                goItem.transform.SetParent(transform);
                Vector3 pos = Vector3.zero;
                pos.z = 9;
                goItem.transform.localPosition = pos;
                goItem.name = "Item " + System.Enum.GetName(type.GetType(), type);

                if (goItem.GetComponent<Item>() == null)
                {
                    goItem.AddComponent<Item>();
                }
                if (goItem.GetComponent<BoxCollider2D>() == null)
                {
                    goItem.AddComponent<BoxCollider2D>();
                }
                goItem.GetComponent<Item>().node = this;
                goItem.GetComponent<Item>().color = color;
                goItem.GetComponent<Item>().type = type;
                // From here on, the item field refers to the new object, replacing whatever this
                // node pointed at before.
                item = goItem.GetComponent<Item>();
                if (!item.IsColOrRowBreaker() && item.IsBombBreaker())
                {

                }
                // Only objects with a SpriteRenderer on the root go on the Default sorting layer
                // at order 3; prefabs whose renderers sit only on children keep their own
                // settings.
                if (goItem != null && goItem.GetComponent<SpriteRenderer>())
                {
                    SpriteRenderer sr = goItem.GetComponent<SpriteRenderer>();
                    sr.sortingLayerName = "Default";
                    sr.sortingOrder = 3;
                }
                if (item.type == ItemType.Timebomb)
                {
                    // The timebomb counter comes from timebombValue at this cell's flat index,
                    // which is a different table from the matrix used for the number sprite above.
                    item.timebombNumber = int.Parse(LevelLoader.Instance.timebombValue[order]);
                }
                else if (item.type == ItemType.Chocolate || item.IsCake() || item.type == ItemType.HardStone || item.type == ItemType.FireflyBox)
                {
                    // Layered kinds take the level's layer count only while the Item still holds
                    // -1, so a layer already set on a prefab's Item is kept.
                    if (item.layerNumber == -1)
                    {
                        item.layerNumber = itemData.layerNumber;
                    }
                }
                else if (type == ItemType.EggRandom)
                {
                    // EggRandom never stays on the item: the chosen color names the concrete type,
                    // so color 4 becomes ItemType.Egg4.
                    item.type = (ItemType)Enum.Parse(typeof(ItemType), "Egg" + color);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Builds an item with no prefab: an empty object parented to this node at local z 9, given an
    /// Item and a BoxCollider2D, wired to this node and set as this.item before SetSpineSprite is
    /// called on it. The fresh object has neither component, so both are always added.
    /// </summary>
    private GameObject CreateItemGameObject(ItemType type , int color = 0)
    {
        GameObject goItem = new GameObject("Item");
        goItem.transform.SetParent(transform);
        Vector3 pos = Vector3.zero;
        pos.z = 9;
        goItem.transform.localPosition = pos;
        goItem.name = "Item " + System.Enum.GetName(type.GetType(), type);

        if (goItem.GetComponent<Item>() == null)
        {
            goItem.AddComponent<Item>();
        }
        if (goItem.GetComponent<BoxCollider2D>() == null)
        {
            goItem.AddComponent<BoxCollider2D>();
        }
        Item item = goItem.GetComponent<Item>();
        item.node = this;
        item.color = color;
        item.type = type;
        this.item = item;

        item.SetSpineSprite();

        return goItem;
    }

    /// <summary>
    /// Decides which special item the current match should leave and adds charge points equal to
    /// the square of the matched count. Lines of five take priority over crossing matches, which
    /// take priority over lines of four. Within a kind, a matched item whose next is not None
    /// supplies the charge origin and no Next is set here. Otherwise this node's item gets Next and
    /// its position is the origin.
    /// </summary>
    internal void SetCombineType(Vector3 direction)
    {
        // Computed first. The later searches don't clear getMatchesColRowResult, so this list
        // keeps its contents through the checks below.
        var matchesColRow = GetMatchesColRow();

        if (GetMatchesSame() != null && GetMatchesSame().Count > 0)
        {
            Vector3 from = Vector3.zero;

            // Find returns null when no matched item has a pending next type, so this item becomes
            // the rainbow and the charge starts from its position.
            if (GetMatchesSame().Find(a => a.next != ItemType.None) == null)
            {
                item.Next = ItemType.CookieRainbow;
                from = item.transform.position;
            }
            else
            {
                from = GetMatchesSame().Find(a => a.next != ItemType.None).transform.position;
            }
            // For example, a row of five with no column match gives 5 * 5 = 25 charge points from
            // the origin position.
            board.AddChargePoint((GetMatchesSame().Count * GetMatchesSame().Count), from);
            return;
        }
        else if (GetMatchesBomb() != null && GetMatchesBomb().Count > 0)
        {
            Vector3 from = Vector3.zero;

            if (GetMatchesBomb().Find(a => a.next != ItemType.None) == null)
            {
                // A crossing match turns this item into the bomb breaker of its own type.
                item.Next = item.GetBombBreaker(item.type);
                from = item.transform.position;
            }
            else
            {
                from = GetMatchesBomb().Find(a => a.next != ItemType.None).transform.position;
            }
            board.AddChargePoint((GetMatchesBomb().Count * GetMatchesBomb().Count), from);
            return;
        }
        else if(matchesColRow != null && matchesColRow.Count > 0)
        {
            Vector3 from = Vector3.zero;

            if (matchesColRow.Find(a=>a.next != ItemType.None) == null)
            {
                // When the first two entries share a row, the breaker is built with Vector3.up;
                // when they share a column, it uses Vector3.right. If neither holds, no Next is
                // set and from stays at the zero vector for the charge.
                if(matchesColRow[0].node.i == matchesColRow[1].node.i)
                {
                    item.Next = item.GetColRowBreaker(item.type, Vector3.up);
                    from = item.transform.position;
                }
                else if(matchesColRow[0].node.j == matchesColRow[1].node.j)
                {
                    item.Next = item.GetColRowBreaker(item.type,  Vector3.right);
                    from = item.transform.position;
                }
            }
            else
            {
                from = matchesColRow.Find(a => a.next != ItemType.None).transform.position;
            }
            board.AddChargePoint((matchesColRow.Count * matchesColRow.Count), from);
        }
    }

    /// <summary>
    /// Each entry in the board's list is equally likely, so a type listed more often is picked more
    /// often. Generating is then called on the node's item.
    /// </summary>
    public void SpawnItemByRatioDict()
    {
        int randomIndex = UnityEngine.Random.Range(0, board.ItemTypeGenerateRatioList.Count);
        InstantiateItem(board.ItemTypeGenerateRatioList[randomIndex]);
        item.Generating();
    }

    public bool CanStoreItem()
    {
        if(tile != null)
        {
            if(tile.type == TileType.LightTile || tile.type == TileType.DarkTile)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Unlike GenerateItem, this always draws from all six cookie types, whatever the level's color
    /// count.
    /// </summary>
    public void SpawnItem()
    {
        List<ItemType> normalItems = new List<ItemType>()
        {
            ItemType.Cookie1,
            ItemType.Cookie2,
            ItemType.Cookie3,
            ItemType.Cookie4,
            ItemType.Cookie5,
            ItemType.Cookie6,
        };
        
        int randomIndex = UnityEngine.Random.Range(0, normalItems.Count);
        InstantiateItem(normalItems[randomIndex]);
        item.Generating();
    }

    /// <summary>
    /// Uniform pick from the given list, which must not be empty.
    /// </summary>
    public void SpawnItemByList(List<ItemType> coconutTypes)
    {
        InstantiateItem(coconutTypes[UnityEngine.Random.Range(0, coconutTypes.Count)]);

        item.Generating();
    }

    /// <summary>
    /// Picks a random plain item for this cell that keeps the kind of the current item: butterflies
    /// stay butterflies, and anything else, or an empty cell, gets cookies. The level's ColorCount
    /// then trims the cookie list from the top: 5 drops Cookie6, 4 also drops Cookie5, 3 keeps
    /// Cookie1 to Cookie3, and 2 keeps Cookie1 and Cookie2. Any other count keeps all six.
    /// </summary>
    public void GenerateItem()
    {
        List<ItemType> normalItems = new List<ItemType>()
        {
            ItemType.Cookie1,
            ItemType.Cookie2,
            ItemType.Cookie3,
            ItemType.Cookie4,
            ItemType.Cookie5,
            ItemType.Cookie6,
        };

        // The current item is read before InstantiateItem replaces it, so its kind decides the
        // list.
        if (item == null)
        {
            normalItems = new List<ItemType>()
            {
            ItemType.Cookie1,
            ItemType.Cookie2,
            ItemType.Cookie3,
            ItemType.Cookie4,
            ItemType.Cookie5,
            ItemType.Cookie6,
            };
        }
        else if (item.IsCookie())
        {
            normalItems = new List<ItemType>()
            {
                ItemType.Cookie1,
                ItemType.Cookie2,
                ItemType.Cookie3,
                ItemType.Cookie4,
                ItemType.Cookie5,
                ItemType.Cookie6,
            };
        }
        else if (item.IsButterfly())
        {
            normalItems = new List<ItemType>()
            {
                ItemType.Butterfly1,
                ItemType.Butterfly2,
                ItemType.Butterfly3,
                ItemType.Butterfly4,
                ItemType.Butterfly5,
                ItemType.Butterfly6,
            };
        }

        // Only cookie entries are removed, so a butterfly list keeps all six colors for any
        // ColorCount. For example, ColorCount 4 with cookies leaves 4 entries and an index from 0
        // to 3.
        int colors = LevelLoader.Instance.ColorCount;
        if (colors == 5)
        {
            if (normalItems.Contains(ItemType.Cookie6))
                normalItems.Remove(ItemType.Cookie6);
        }
        else if (colors == 4)
        {
            if (normalItems.Contains(ItemType.Cookie6))
                normalItems.Remove(ItemType.Cookie6);
            if (normalItems.Contains(ItemType.Cookie5))
                normalItems.Remove(ItemType.Cookie5);
        }
        else if (colors == 3)
        {
            if (normalItems.Contains(ItemType.Cookie6))
                normalItems.Remove(ItemType.Cookie6);
            if (normalItems.Contains(ItemType.Cookie5))
                normalItems.Remove(ItemType.Cookie5);
            if (normalItems.Contains(ItemType.Cookie4))
                normalItems.Remove(ItemType.Cookie4);
        }
        else if (colors == 2)
        {
            if (normalItems.Contains(ItemType.Cookie6))
                normalItems.Remove(ItemType.Cookie6);
            if (normalItems.Contains(ItemType.Cookie5))
                normalItems.Remove(ItemType.Cookie5);
            if (normalItems.Contains(ItemType.Cookie4))
                normalItems.Remove(ItemType.Cookie4);
            if (normalItems.Contains(ItemType.Cookie3))
                normalItems.Remove(ItemType.Cookie3);
        }

        int randomIndex = UnityEngine.Random.Range(0, normalItems.Count);
        try
        {
            InstantiateItem(normalItems[randomIndex]);
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Counts the same-colored run through this item using the recursive FindMoreMatches, first
    /// along the row and then along the column, and keeps it only if it reaches matches items. A
    /// row shorter than matches is dropped before the column walk, so a row of 3 crossing a column
    /// of 3 yields 5 items, while a row of 2 with a column of 3 yields 3. A direction of Row or
    /// Colum limits the search to one axis.
    /// </summary>
    public List<Item> FindMatches(FindDirection direction = FindDirection.None, int matches = 3)
    {
        lock (findMatchesCountedNodes)
        {
            findMatchesCountedNodes.Clear();
            findMatchesList.Clear();
            // Both buffers are cleared before this early return, so a caller still holding an
            // earlier result from this node sees it emptied.
            if (item == null || !item.Matchable() || item.dropping || item.toBeCombine)
                return null;

            if (direction != FindDirection.Colum)
            {
                findMatchesCountedNodes = FindMoreMatches(item.color, findMatchesCountedNodes, FindDirection.Row);
            }

            if (findMatchesCountedNodes.Count < matches)
            {
                findMatchesCountedNodes.Clear();
            }

            if (direction != FindDirection.Row)
            {
                // The row search counted this cell already; taken out, it starts the column walk.
                findMatchesCountedNodes.Remove(OrderOnBoard());
                findMatchesCountedNodes = FindMoreMatches(item.color, findMatchesCountedNodes, FindDirection.Colum);
            }

            if (findMatchesCountedNodes.Count < matches)
            {
                findMatchesCountedNodes.Clear();
            }

            foreach (var v in findMatchesCountedNodes)
            {
                findMatchesList.Add(v.Value);
            }
            return findMatchesList;
        }
    }
    /// <summary>
    /// The recursive step behind FindMatches. This node's item is added, keyed by its node's flat
    /// index, when it has the given color, isn't already counted, is matchable and isn't dropping;
    /// only then does the walk continue to both neighbors on the chosen axis. The ContainsValue
    /// check stops a neighbor from walking back into the node that called it. The same dictionary
    /// is returned, so the lock in FindMatches keeps guarding the same object.
    /// </summary>
    Dictionary<int, Item> FindMoreMatches(int color, Dictionary<int, Item> countedNodes, FindDirection direction)
    {
        if (item == null)
        {
            return countedNodes;
        }
        if (item.color == color && !countedNodes.ContainsValue(item) && item.node != null && item.Matchable() && !item.dropping)
        {
            countedNodes.Add(item.node.OrderOnBoard(), item);
            if (direction == FindDirection.Row)
            {
                if(leftNeighbor() != null)
                {
                    countedNodes = leftNeighbor().FindMoreMatches(color, countedNodes, FindDirection.Row);
                }
                if(RightNeighbor() != null)
                {
                    countedNodes = RightNeighbor().FindMoreMatches(color, countedNodes, FindDirection.Row);
                }
            }
            else if (direction == FindDirection.Colum)
            {
                if(TopNeighbor() != null)
                {
                    countedNodes = TopNeighbor().FindMoreMatches(color, countedNodes, FindDirection.Colum);
                }
                if(BottomNeighbor() != null)
                {
                    countedNodes = BottomNeighbor().FindMoreMatches(color, countedNodes, FindDirection.Colum);
                }
            }
        }
        return countedNodes;
    }

    #region FindMatches

    /// <summary>
    /// Per-node result buffers: each search below clears one of these, refills it and returns it,
    /// so a returned list is only valid until the next search of the same kind on this node.
    /// findMatchesResult is shared by all eight directional walks.
    /// </summary>
    List<Item> findMatchesList = new List<Item>();
    Dictionary<int, Item> findMatchesCountedNodes = new Dictionary<int, Item>();
    List<Item> findMatchesRowResult = new List<Item>();
    List<Item> findMatchesColumnResult = new List<Item>();
    List<Item> findMatchesResult = new List<Item>();

    /// <summary>
    /// The row run through this item: the item itself, then same-colored items to the left (nearest
    /// first), then to the right. For example, colors A A A B along a row, asked at column 1, give
    /// three items. The left and right walks return the same shared buffer, which works because
    /// AddRange copies the left results before the right walk clears it.
    /// </summary>
    public List<Item> FindMatchesRow(bool isNormal = false)
    {
        lock (findMatchesRowResult)
        {
            findMatchesRowResult.Clear();
            if (item == null || !item.Matchable() || item.toBeCombine || item.toBeDestroy)
            {
                return findMatchesRowResult;
            }

            findMatchesRowResult.Add(item);
            findMatchesRowResult.AddRange(FindMatchesLeft());
            findMatchesRowResult.AddRange(FindMatchesRight());
            return findMatchesRowResult;
        }
    }

    /// <summary>
    /// Same as FindMatchesRow, but uses the Normal walks, which don't stop at items marked
    /// toBeCombine, and it only rejects its own item when missing, unmatchable or being destroyed.
    /// </summary>
    public List<Item> FindMatchesRowNormal()
    {
        lock (findMatchesRowResult)
        {
            findMatchesRowResult.Clear();
            if (item == null || !item.Matchable() || item.toBeDestroy)
            {
                return findMatchesRowResult;
            }
            findMatchesRowResult.Add(item);
            findMatchesRowResult.AddRange(FindMatchesLeftNormal());
            findMatchesRowResult.AddRange(FindMatchesRightNormal());
            return findMatchesRowResult;
        }
    }

    /// <summary>
    /// Column counterpart of FindMatchesRow: the item, then matches above (nearest first), then
    /// below. It fills findMatchesColumnResult rather than the row buffer, so a row result and a
    /// column result can be held at the same time.
    /// </summary>
    public List<Item> FindMatchesColumn()
    {
        lock (findMatchesColumnResult)
        {
            findMatchesColumnResult.Clear();
            if (item == null || !item.Matchable() || item.toBeCombine || item.toBeDestroy)
            {
                return findMatchesColumnResult;
            }
            findMatchesColumnResult.Add(item);
            findMatchesColumnResult.AddRange(FindMatchesUp());
            findMatchesColumnResult.AddRange(FindMatchesDown());
            return findMatchesColumnResult;
        }
    }

    /// <summary>
    /// Column counterpart of FindMatchesRowNormal, sharing the column buffer with
    /// FindMatchesColumn.
    /// </summary>
    public List<Item> FindMatchesColumnNormal()
    {
        lock (findMatchesColumnResult)
        {
            findMatchesColumnResult.Clear();
            if (item == null || !item.Matchable() || item.toBeDestroy)
            {
                return findMatchesColumnResult;
            }
            findMatchesColumnResult.Add(item);
            findMatchesColumnResult.AddRange(FindMatchesUpNormal());
            findMatchesColumnResult.AddRange(FindMatchesDownNormal());
            return findMatchesColumnResult;
        }
    }

    /// <summary>
    /// Walks up from the row above and collects same-colored items until the first cell that is
    /// missing, can't store items, is empty, is unmatchable or another color, or whose item is
    /// combining, dropping or being destroyed. Reaching row 0 also ends the walk. The other seven
    /// directional walks follow this pattern in their own direction.
    /// </summary>
    public List<Item> FindMatchesUp()
    {
        lock (findMatchesResult)
        {
            findMatchesResult.Clear();
            // These checks on this node's own item return an empty walk while the item is itself
            // moving or being removed, so a falling or dying item doesn't start a run.
            if (item == null || !item.Matchable() || item.toBeCombine || item.destroying || item.dropping || item.destroyingRainbow || item.toBeCombine || item.toBeDestroy)
            {
                return findMatchesResult;
            }
            Node nodeWalkPath = null;

            // The loop variable hides the row field i, while j is still the field, so the walk
            // stays in this column.
            for (int i = this.i - 1; i >= 0; i--)
            {
                nodeWalkPath = board.GetNode(i, j);
                if (nodeWalkPath == null || !nodeWalkPath.CanStoreItem() || nodeWalkPath.item == null || !nodeWalkPath.item.Matchable() || nodeWalkPath.item.color != item.color || nodeWalkPath.item.toBeCombine || nodeWalkPath.item.dropping || nodeWalkPath.item.destroying || nodeWalkPath.item.destroyingRainbow || item.toBeCombine || item.toBeDestroy)
                {
                    break;
                }
                if (!nodeWalkPath.item.Matchable())
                {
                    break;
                }
                else
                {
                    findMatchesResult.Add(nodeWalkPath.item);
                }
            }
            return findMatchesResult;
        }
    }

    /// <summary>
    /// Like FindMatchesUp, except that neighbors marked toBeCombine still count and this item being
    /// combined doesn't stop the walk.
    /// </summary>
    public List<Item> FindMatchesUpNormal()
    {
        lock (findMatchesResult)
        {
            findMatchesResult.Clear();
            if (item == null || !item.Matchable() || item.destroying || item.dropping || item.destroyingRainbow || item.toBeDestroy)
            {
                return findMatchesResult;
            }
            Node nodeWalkPath = null;

            for (int i = this.i - 1; i >= 0; i--)
            {
                nodeWalkPath = board.GetNode(i, j);
                if (nodeWalkPath == null || !nodeWalkPath.CanStoreItem() || nodeWalkPath.item == null || !nodeWalkPath.item.Matchable() || nodeWalkPath.item.color != item.color || nodeWalkPath.item.dropping || nodeWalkPath.item.destroying || nodeWalkPath.item.destroyingRainbow || item.toBeDestroy)
                {
                    break;
                }
                if (!nodeWalkPath.item.Matchable())
                {
                    break;
                }
                else
                {
                    findMatchesResult.Add(nodeWalkPath.item);
                }
            }
            return findMatchesResult;
        }
    }

    public List<Item> FindMatchesDown()
    {
        lock (findMatchesResult)
        {
            findMatchesResult.Clear();
            if (item == null || !item.Matchable() || item.toBeCombine || item.destroying || item.dropping || item.destroyingRainbow || item.toBeCombine || item.toBeDestroy)
            {
                return findMatchesResult;
            }
            Node nodeWalkPath = null;

            // Stops before board.Row, the board's row count.
            for (int i = this.i + 1; i < board.Row; i++)
            {
                nodeWalkPath = board.GetNode(i, j);
                if (nodeWalkPath == null || !nodeWalkPath.CanStoreItem() || nodeWalkPath.item == null || !nodeWalkPath.item.Matchable() || nodeWalkPath.item.color != item.color || nodeWalkPath.item.toBeCombine || nodeWalkPath.item.dropping || nodeWalkPath.item.destroying || nodeWalkPath.item.destroyingRainbow || item.toBeCombine || item.toBeDestroy)
                {
                    break;
                }
                if (!nodeWalkPath.item.Matchable())
                {
                    break;
                }
                else
                {
                    findMatchesResult.Add(nodeWalkPath.item);
                }
            }
            return findMatchesResult;
        }
    }

    public List<Item> FindMatchesDownNormal()
    {
        lock (findMatchesResult)
        {
            findMatchesResult.Clear();
            if (item == null || !item.Matchable() || item.destroying || item.dropping || item.destroyingRainbow || item.toBeDestroy)
            {
                return findMatchesResult;
            }
            Node nodeWalkPath = null;

            for (int i = this.i + 1; i < board.Row; i++)
            {
                nodeWalkPath = board.GetNode(i, j);
                if (nodeWalkPath == null || !nodeWalkPath.CanStoreItem() || nodeWalkPath.item == null || !nodeWalkPath.item.Matchable() || nodeWalkPath.item.color != item.color || nodeWalkPath.item.dropping || nodeWalkPath.item.destroying || nodeWalkPath.item.destroyingRainbow || item.toBeDestroy)
                {
                    break;
                }
                if (!nodeWalkPath.item.Matchable())
                {
                    break;
                }
                else
                {
                    findMatchesResult.Add(nodeWalkPath.item);
                }
            }
            return findMatchesResult;
        }
    }

    public List<Item> FindMatchesLeft()
    {
        lock (findMatchesResult)
        {
            findMatchesResult.Clear();
            if (item == null || !item.Matchable() || item.toBeCombine || item.destroying || item.dropping || item.destroyingRainbow || item.toBeCombine || item.toBeDestroy)
            {
                return findMatchesResult;
            }
            Node nodeWalkPath = null;

            // Here j is the loop variable and i is the field, so the walk stays in this row.
            for (int j = this.j - 1; j >= 0; j--)
            {
                nodeWalkPath = board.GetNode(i, j);
                if (nodeWalkPath == null || !nodeWalkPath.CanStoreItem() || nodeWalkPath.item == null || !nodeWalkPath.item.Matchable() || nodeWalkPath.item.color != item.color || nodeWalkPath.item.toBeCombine || nodeWalkPath.item.dropping || nodeWalkPath.item.destroying || nodeWalkPath.item.destroyingRainbow || item.toBeCombine || item.toBeDestroy)
                {
                    break;
                }
                if (!nodeWalkPath.item.Matchable())
                {
                    break;
                }
                else
                {
                    findMatchesResult.Add(nodeWalkPath.item);
                }
            }
            return findMatchesResult;
        }
    }

    public List<Item> FindMatchesLeftNormal()
    {
        lock (findMatchesResult)
        {
            findMatchesResult.Clear();
            if (item == null || !item.Matchable() || item.destroying || item.dropping || item.destroyingRainbow || item.toBeDestroy)
            {
                return findMatchesResult;
            }
            Node nodeWalkPath = null;

            for (int j = this.j - 1; j >= 0; j--)
            {
                nodeWalkPath = board.GetNode(i, j);
                if (nodeWalkPath == null || !nodeWalkPath.CanStoreItem() || nodeWalkPath.item == null || !nodeWalkPath.item.Matchable() || nodeWalkPath.item.color != item.color || nodeWalkPath.item.dropping || nodeWalkPath.item.destroying || nodeWalkPath.item.destroyingRainbow || item.toBeDestroy)
                {
                    break;
                }
                if (!nodeWalkPath.item.Matchable())
                {
                    break;
                }
                else
                {
                    findMatchesResult.Add(nodeWalkPath.item);
                }
            }
            return findMatchesResult;
        }
    }

    public List<Item> FindMatchesRight()
    {
        lock (findMatchesResult)
        {
            findMatchesResult.Clear();
            if (item == null || !item.Matchable() || item.toBeCombine || item.destroying || item.dropping || item.destroyingRainbow || item.toBeCombine || item.toBeDestroy)
            {
                return findMatchesResult;
            }
            Node nodeWalkPath = null;

            // Stops before board.Column.
            for (int j = this.j + 1; j < board.Column; j++)
            {
                nodeWalkPath = board.GetNode(i, j);
                if (nodeWalkPath == null || !nodeWalkPath.CanStoreItem() || nodeWalkPath.item == null || !nodeWalkPath.item.Matchable() || nodeWalkPath.item.color != item.color || nodeWalkPath.item.toBeCombine || nodeWalkPath.item.dropping || nodeWalkPath.item.destroying || nodeWalkPath.item.destroyingRainbow || item.toBeCombine || item.toBeDestroy)
                {
                    break;
                }
                if (!nodeWalkPath.item.Matchable())
                {
                    break;
                }
                else
                {
                    findMatchesResult.Add(nodeWalkPath.item);
                }
            }
            return findMatchesResult;
        }
    }

    public List<Item> FindMatchesRightNormal()
    {
        lock (findMatchesResult)
        {
            findMatchesResult.Clear();
            if (item == null || !item.Matchable() || item.destroying || item.dropping || item.destroyingRainbow || item.toBeDestroy)
            {
                return findMatchesResult;
            }
            Node nodeWalkPath = null;

            for (int j = this.j + 1; j < board.Column; j++)
            {
                nodeWalkPath = board.GetNode(i, j);
                if (nodeWalkPath == null || !nodeWalkPath.CanStoreItem() || nodeWalkPath.item == null || !nodeWalkPath.item.Matchable() || nodeWalkPath.item.color != item.color || nodeWalkPath.item.dropping || nodeWalkPath.item.destroying || nodeWalkPath.item.destroyingRainbow || item.toBeDestroy)
                {
                    break;
                }
                if (!nodeWalkPath.item.Matchable())
                {
                    break;
                }
                else
                {
                    findMatchesResult.Add(nodeWalkPath.item);
                }
            }
            return findMatchesResult;
        }
    }

    /// <summary>
    /// Shows the blur overlay on cells that can hold items: it switches the overlay on if needed
    /// and restarts the Blur animator state with a zero-length cross-fade.
    /// </summary>
    public void Blur()
    {
        if (goBlur == null)
            return;
        if (!CanStoreItem())
        {
            return;
        }
        if (!goBlur.activeSelf)
        {
            goBlur.SetActive(true);
        }
        goBlur.GetComponent<Animator>().CrossFade("Blur", 0);
    }

    List<Item> getMatchesSameResult = new List<Item>();
    List<Item> getMatchesSameMatchesRow = new List<Item>();
    List<Item> getMatchesSameMatchesColumn = new List<Item>();
    HashSet<Item> getMatchesSameHashSet = new HashSet<Item>();
    /// <summary>
    /// Returns the items of any straight line of five or more through this item, with row and
    /// column merged, or null when neither line reaches five. A row of 5 crossing a column of 5
    /// gives 9 items, because the HashSet drops the shared centre item.
    /// </summary>
    public List<Item> GetMatchesSame()
    {
        lock (getMatchesSameResult)
        {
            getMatchesSameResult.Clear();
            // These two calls return this node's own row and column buffers, not copies.
            getMatchesSameMatchesRow = FindMatchesRow();
            getMatchesSameMatchesColumn = FindMatchesColumn();
            if (getMatchesSameMatchesRow == null || getMatchesSameMatchesRow.Count < 5)
            {
                // Null unless at least one line reaches five; a row of 5 with a short column still
                // passes, and only the long line is added below.
                if (getMatchesSameMatchesColumn == null || getMatchesSameMatchesColumn.Count < 5)
                {
                    return null;
                }
            }
            if (getMatchesSameMatchesRow != null && getMatchesSameMatchesRow.Count > 4)
            {
                getMatchesSameResult.AddRange(getMatchesSameMatchesRow);
            }
            if (getMatchesSameMatchesColumn != null && getMatchesSameMatchesColumn.Count > 4)
            {
                getMatchesSameResult.AddRange(getMatchesSameMatchesColumn);
            }
            // A new HashSet is built on each call; the list is refilled from it so that the same
            // list object is returned.
            getMatchesSameHashSet = new HashSet<Item>(getMatchesSameResult);
            getMatchesSameResult.Clear();
            foreach (var matches in getMatchesSameHashSet)
            {
                getMatchesSameResult.Add(matches);
            }
            return getMatchesSameResult;
        }
    }

    List<Item> getMatchesColRowResult = new List<Item>();
    List<Item> getMatchesRowMatches = new List<Item>();
    List<Item> getMatchesColMatches = new List<Item>();
    HashSet<Item> getMatchesColRowHashSet = new HashSet<Item>();
    /// <summary>
    /// Same as GetMatchesSame with a threshold of four, used by SetCombineType to make a line
    /// breaker; a line of five also passes here.
    /// </summary>
    public List<Item> GetMatchesColRow()
    {
        lock (getMatchesColRowResult)
        {
            getMatchesColRowResult.Clear();
            getMatchesRowMatches = FindMatchesRow();
            getMatchesColMatches = FindMatchesColumn();

            if (getMatchesRowMatches == null || getMatchesRowMatches.Count < 4)
            {
                if (getMatchesColMatches == null || getMatchesColMatches.Count < 4)
                {
                    return null;
                }
            }

            if (getMatchesRowMatches != null && getMatchesRowMatches.Count > 3)
            {
                getMatchesColRowResult.AddRange(getMatchesRowMatches);
            }
            if (getMatchesColMatches != null && getMatchesColMatches.Count > 3)
            {
                getMatchesColRowResult.AddRange(getMatchesColMatches);
            }
            getMatchesColRowHashSet = new HashSet<Item>(getMatchesColRowResult);
            getMatchesColRowResult.Clear();
            foreach (var matches in getMatchesColRowHashSet)
            {
                getMatchesColRowResult.Add(matches);
            }
            return getMatchesColRowResult;
        }
    }
    List<Item> getMatchesBombResult = new List<Item>();
    List<Item> getMatchesBombRowMatches = new List<Item>();
    List<Item> getMatchesBombColMatches = new List<Item>();
    HashSet<Item> getMatchesBombHastResult = new HashSet<Item>();
    /// <summary>
    /// Looks for a row of at least three and a column of at least three that cross at one of the
    /// row's items or, failing that, at one of the column's items, and uses the first crossing
    /// found. For example, a row at (2,1), (2,2), (2,3) and a column through (2,3) with (1,3) and
    /// (3,3) give 3 + 3 - 1 = 5 items. Returns the empty buffer, not null, when nothing crosses.
    /// </summary>
    public List<Item> GetMatchesBomb()
    {
        lock (getMatchesBombResult)
        {
            getMatchesBombResult.Clear();
            getMatchesBombRowMatches = FindMatchesRow();
            getMatchesBombColMatches = FindMatchesColumn();

            bool breakLoop = false;
            if (getMatchesBombRowMatches != null && getMatchesBombRowMatches.Count >= 3)
            {
                List<Item> tmpResultList = new List<Item>();
                for (int i = 0; i < getMatchesBombRowMatches.Count; i++)
                {
                    // The column search runs on each row item's own node, so a crossing away from
                    // this cell is found too; those calls fill that node's buffers.
                    tmpResultList = getMatchesBombRowMatches[i].node.FindMatchesColumn();
                    if (tmpResultList != null && tmpResultList.Count >= 3)
                    {
                        breakLoop = true;
                        getMatchesBombColMatches = tmpResultList;
                        break;
                    }
                }
            }
            // Tried only when the row gave no crossing, starting from this item's column run.
            if (!breakLoop && getMatchesBombColMatches != null && getMatchesBombColMatches.Count >= 3)
            {
                List<Item> tmpResultList = new List<Item>();
                for (int i = 0; i < getMatchesBombColMatches.Count; i++)
                {
                    tmpResultList = getMatchesBombColMatches[i].node.FindMatchesRow();
                    if (tmpResultList != null && tmpResultList.Count >= 3)
                    {
                        breakLoop = true;
                        getMatchesBombRowMatches = tmpResultList;
                        break;
                    }
                }
            }
            if (breakLoop)
            {
                getMatchesBombResult.AddRange(getMatchesBombRowMatches);
                getMatchesBombResult.AddRange(getMatchesBombColMatches);
                getMatchesBombHastResult.Clear();
                for (int i = 0; i < getMatchesBombResult.Count; i++)
                {
                    getMatchesBombHastResult.Add(getMatchesBombResult[i]);
                }
                getMatchesBombResult.Clear();
                foreach (var matches in getMatchesBombHastResult)
                {
                    getMatchesBombResult.Add(matches);
                }
            }
            return getMatchesBombResult;
        }
    }

    List<Item> getMatchesNormalResult = new List<Item>();
    List<Item> getMatchesNormalRowMatches = new List<Item>();
    List<Item> getMatchesNormalColMatches = new List<Item>();
    HashSet<Item> getMatchesNormalHashSet = new HashSet<Item>();
    /// <summary>
    /// Finds a plain match of three using the Normal walks, so neighbors marked toBeCombine still
    /// count. A qualifying row is used alone, and the column is used only when the row falls short,
    /// so an L or T shape returns just its row. Returns null when this item is missing, combining
    /// or being destroyed, or when neither line reaches three.
    /// </summary>
    public List<Item> GetMatchesNormal()
    {
        lock (getMatchesNormalResult)
        {
            if (item == null || item.toBeCombine || item.toBeDestroy)
            {
                return null;
            }
            // A fresh list on each call, so unlike the other Get methods an earlier result from
            // this method isn't changed later.
            getMatchesNormalResult = new List<Item>();
            getMatchesNormalRowMatches = FindMatchesRowNormal();
            getMatchesNormalColMatches = FindMatchesColumnNormal();

            if (getMatchesNormalRowMatches == null || getMatchesNormalRowMatches.Count < 3)
            {
                if (getMatchesNormalColMatches == null || getMatchesNormalColMatches.Count < 3)
                {
                    return null;
                }
            }
            // Because of the else-if, the column is added only when the row has fewer than three.
            if (getMatchesNormalRowMatches != null && getMatchesNormalRowMatches.Count > 2)
            {
                getMatchesNormalResult.AddRange(getMatchesNormalRowMatches);
            }
            else if (getMatchesNormalColMatches != null && getMatchesNormalColMatches.Count > 2)
            {
                getMatchesNormalResult.AddRange(getMatchesNormalColMatches);
            }
            getMatchesNormalHashSet = new HashSet<Item>(getMatchesNormalResult);
            getMatchesNormalResult = new List<Item>();
            foreach (var matches in getMatchesNormalHashSet)
            {
                getMatchesNormalResult.Add(matches);
            }
            return getMatchesNormalResult;
        }
    }
    #endregion FindMatches

    #region FillNewItem

    /// <summary>
    /// True for any cell whose tile exists and isn't None, including tiles that can't hold items;
    /// the upward fill walks use it to decide what a falling item may pass through.
    /// </summary>
    public bool CanGoThrough()
    {
        if (tile == null || tile.type == TileType.None)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Decides whether this empty cell, which can hold items, may receive an item from sourceNode.
    /// A source directly above is always allowed. A diagonal source, one row up and one column
    /// over, is refused when the upward walk finds an item in this cell's own column that could
    /// fall straight in. Any other relative position is allowed.
    /// </summary>
    public bool CanFillDown(Node sourceNode)
    {
        if (item == null && CanStoreItem())
        {
            //Check from source node to this node ,If not lead by stone
            if (i - sourceNode.i == 1 && j - sourceNode.j == 0)
            {
                return true;
            }
            else if (i - sourceNode.i == 1 && Mathf.Abs(j - sourceNode.j) == 1)
            {
                bool leadByStone = false;

                // These locals hide the fields and move when the walk jumps through a from-to
                // link, so board.GetNode below uses them rather than the node's own position.
                int i = this.i;
                int j = this.j;
                int count = 0;
                bool loopEnd = false;
                // Each pass walks up one column from row i, visiting this empty cell first. count
                // caps the passes at 100, which also ends passes that reach row 0 without meeting
                // anything that sets loopEnd.
                while (count < 100)
                {
                    count++;
                    if (loopEnd)
                    {
                        break;
                    }

                    bool checkAgain = false;
                    for (int k = i; k >= 0; k--)
                    {
                        Node nodeWalkPath = board.GetNode(k, j);
                        if (nodeWalkPath != null)
                        {
                            // Once a jump has been recorded, the next existing node ends this
                            // pass, so the outer loop restarts the column walk from the jump
                            // target.
                            if (checkAgain)
                                break;

                            // A bar, a lock, oil, or a non-storing cell outside every from-to link
                            // ends the walk without finding a feeding item.
                            if (nodeWalkPath.bottomBar)
                            {
                                loopEnd = true;
                                break;
                            }
                            else if (nodeWalkPath.lockScript != null)
                            {
                                loopEnd = true;
                                break;
                            }
                            else if (nodeWalkPath.oil != null)
                            {
                                loopEnd = true;
                                break;
                            }
                            else if (!nodeWalkPath.CanStoreItem())
                            {
                                if(board.multiFromTo)
                                {
                                    // In multi-link mode, a non-storing cell is passable only when
                                    // Util.ContainInAllValues finds it among
                                    // dictMultipleNodeFromTo's values or it is one of the keys.
                                    if (!Util.ContainInAllValues(board.dictMultipleNodeFromTo, nodeWalkPath) && !board.dictMultipleNodeFromTo.ContainsKey(nodeWalkPath))
                                    {
                                        loopEnd = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    // In single-link mode, fromToNodeDict maps each key node to
                                    // one target node.
                                    if (!board.fromToNodeDict.ContainsValue(nodeWalkPath) && !board.fromToNodeDict.ContainsKey(nodeWalkPath))
                                    {
                                        loopEnd = true;
                                        break;
                                    }
                                }
                            }

                            // An unmovable item, a stone or a firefly box above also blocks the
                            // walk. Any other item could fall into this cell, which sets
                            // leadByStone and refuses the diagonal fill.
                            if (nodeWalkPath.item != null)
                            {
                                if (!nodeWalkPath.item.Movable())
                                {
                                    loopEnd = true;
                                    break;
                                }
                                else if (nodeWalkPath.item.IsStone())
                                {
                                    loopEnd = true;
                                    break;
                                }
                                else if (nodeWalkPath.item.IsFireflyBox())
                                {
                                    loopEnd = true;
                                    break;
                                }
                                else
                                {

                                    leadByStone = true;
                                    loopEnd = true;
                                    break;
                                }
                            }
                            else
                            {

                                // An empty cell that is a from-to target is fed from its key node,
                                // so the walk jumps to that node's row and column and continues
                                // from there.
                                if (board.multiFromTo)
                                {
                                    if (Util.ContainInAllValues(board.dictMultipleNodeFromTo, nodeWalkPath))
                                    {
                                        foreach (var kv in board.dictMultipleNodeFromTo)
                                        {
                                            var find = kv.Value.Find(a => a == nodeWalkPath);
                                            if (find)
                                            {
                                                i = kv.Key.i;
                                                j = kv.Key.j;
                                                checkAgain = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (board.fromToNodeDict.ContainsValue(nodeWalkPath))
                                    {
                                        // The first key whose target is this node supplies the
                                        // jump position.
                                        foreach (var kv in board.fromToNodeDict)
                                        {
                                            if (kv.Value == nodeWalkPath)
                                            {
                                                i = kv.Key.i;
                                                j = kv.Key.j;
                                                checkAgain = true;
                                                break;
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
                if (leadByStone)
                {
                    return false;
                }
                return true;
            }
            // Sources that are neither directly above nor diagonal pass without any walk.
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when this cell can hold items and every existing node above it in the column can be
    /// passed through and holds no unmovable item. Missing nodes are skipped, so gaps don't block.
    /// </summary>
    public bool CanGenerateNewItem()
    {
        if (CanStoreItem())
        {
            for (int i = this.i - 1; i >= 0; i--)
            {
                Node nodeWalkPath = board.GetNode(i, j);
                if (nodeWalkPath != null)
                {
                    if (!nodeWalkPath.CanGoThrough())
                    {
                        return false;
                    }
                    else if (nodeWalkPath.item != null && !nodeWalkPath.item.Movable())
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hands the fall to the item; an empty cell does nothing.
    /// </summary>
    public void DropDown()
    {
        if (item != null)
        {
            item.DropDown();
        }
    }

    /// <summary>
    /// True when the cell directly below can hold items and is empty.
    /// </summary>
    public bool CanMove()
    {
        Node downNeighbor = BottomNeighbor();
        if (downNeighbor.CanStoreItem() && downNeighbor.item == null)
        {
            return true;
        }
        return false;
    }


    // Get parent Node
    public Node GetSourceNode()
    {
        // Searches upward for the node whose item would fall here. Straight up, it only passes
        // through empty, passable cells and recurses; if that finds nothing, it tries the up-left
        // and then the up-right neighbor. Each of those is recursed into when empty and passable,
        // or returned itself when it holds a movable item, so an occupied cell straight above is
        // never returned. Every step goes up one row, so recursion depth is bounded by the row
        // count.
        Node resultNode = null;
        Node upNeighbor = this.TopNeighbor();
        //Up
        if (upNeighbor != null && upNeighbor.item == null && upNeighbor.CanGoThrough() && upNeighbor.GetSourceNode() != null)
        {
            resultNode = upNeighbor.GetSourceNode();
        }

        if (resultNode != null)
        {
            return resultNode;
        }

        //Left
        Node upLeftNeighbor = board.GetNode(i - 1, j - 1);
        if (upLeftNeighbor != null)
        {
            if (upLeftNeighbor.item == null && upLeftNeighbor.CanGoThrough())
            {
                if (upLeftNeighbor.GetSourceNode() != null)
                {
                    resultNode = upLeftNeighbor.GetSourceNode();
                }
            }
            else if (upLeftNeighbor.item != null)
            {
                if (upLeftNeighbor.item.Movable())
                {
                    resultNode = upLeftNeighbor;
                }
            }
        }

        if (resultNode != null)
        {
            return resultNode;
        }

        //Right
        Node upRightNeighbor = board.GetNode(i - 1, j + 1);
        if (upRightNeighbor != null)
        {
            if (upRightNeighbor.item == null && upRightNeighbor.CanGoThrough())
            {
                if (upRightNeighbor.GetSourceNode() != null)
                {
                    resultNode = upRightNeighbor.GetSourceNode();
                }
            }
            else if (upRightNeighbor.item != null)
            {
                if (upRightNeighbor.item.Movable())
                {
                    resultNode = upRightNeighbor;
                }
            }
        }
        return resultNode;
    }

    //Get Spawner Node
    public Node GetSpawnerNode()
    {
        // Walks upward through spawner tiles. Straight up, it recurses only into a spawner
        // neighbor. Diagonally, it recurses into a spawner or returns a neighbor that holds any
        // item, with no movability check. When no neighbor above qualifies, the result is null and
        // the caller falls back to its own diagonals.
        Node resultNode = null;
        Node upNeighbor = TopNeighbor();

        //Up
        if (upNeighbor != null && upNeighbor.IsSpawner() && upNeighbor.GetSpawnerNode() != null)
        {
            resultNode = upNeighbor.GetSpawnerNode();
        }

        if (resultNode != null)
        {
            return resultNode;
        }

        //Left
        Node upLeftNeighbor = board.GetNode(i - 1, j - 1);
        if (upLeftNeighbor != null)
        {
            if (upLeftNeighbor.IsSpawner())
            {
                if (upLeftNeighbor.GetSpawnerNode() != null)
                {
                    resultNode = upLeftNeighbor.GetSpawnerNode();
                }
            }
            else if (upLeftNeighbor.item != null)
            {
                resultNode = upLeftNeighbor;
            }
        }

        if (resultNode != null)
        {
            return resultNode;
        }

        //Right
        Node upRightNeighbor = board.GetNode(i - 1, j + 1);
        if (upRightNeighbor != null)
        {
            if (upRightNeighbor.IsSpawner())
            {
                if (upRightNeighbor.GetSpawnerNode() != null)
                {
                    resultNode = upRightNeighbor.GetSpawnerNode();
                }
            }
            else if (upRightNeighbor.item != null)
            {
                resultNode = upRightNeighbor;
            }
        }

        return resultNode;
    }

    private bool IsSpawner()
    {
        // Reads tile.IsSpawner directly, so every node this is called on needs a tile;
        // GetSpawnerNode calls it on the neighbors above.
        return tile.IsSpawner;
    }

    /// <summary>
    /// Builds the list of board-local positions a falling item passes, starting with this cell and
    /// following the same up, up-left, up-right choice as GetSourceNode. When the route ends at a
    /// diagonal neighbor holding a movable item, that neighbor's position isn't added. For example,
    /// an empty passable cell above whose up-left neighbor holds a movable item gives this cell,
    /// then the cell above.
    /// </summary>
    public List<Vector3> GetMovePath()
    {
        List<Vector3> vec3List = new List<Vector3>();
        vec3List.Add(board.NodeLocalPosition(i, j));

        //Up
        Node upNeighbor = board.GetNode(i - 1, j);
        if (upNeighbor != null && upNeighbor.item == null && upNeighbor.CanGoThrough() && upNeighbor.GetSourceNode() != null)
        {
            vec3List.AddRange(upNeighbor.GetMovePath());
            return vec3List;
        }

        //Left
        Node upLeftNeighbor = board.GetNode(i - 1, j - 1);
        if (upLeftNeighbor != null)
        {
            if (upLeftNeighbor.item == null && upLeftNeighbor.CanGoThrough())
            {
                if (upLeftNeighbor.GetSourceNode() != null)
                {
                    vec3List.AddRange(upLeftNeighbor.GetMovePath());
                    return vec3List;
                }
            }
            else if (upLeftNeighbor.item != null)
            {
                if (upLeftNeighbor.item.Movable())
                {
                    return vec3List;
                }
            }
        }

        //Right
        Node upRightNeighbor = board.GetNode(i - 1, j + 1);
        if (upRightNeighbor != null)
        {
            if (upRightNeighbor.item == null && upRightNeighbor.CanGoThrough())
            {
                if (upRightNeighbor.GetSourceNode() != null)
                {
                    vec3List.AddRange(upRightNeighbor.GetMovePath());
                    return vec3List;
                }
            }
            else if (upRightNeighbor.item != null)
            {
                if (upRightNeighbor.item.Movable())
                {
                    return vec3List;
                }
            }
        }

        return vec3List;
    }

    /// <summary>
    /// Clears one jelly level on this cell, but only when the cell is empty or holds a butterfly,
    /// cookie, bomb breaker, column or row breaker, or a one-layer coconut; any other item leaves
    /// the jelly untouched. Jelly2 becomes Jelly1 by taking the jelly1 prefab's sprite, and Jelly1
    /// is removed and counted, so a Jelly2 needs two hits.
    /// </summary>
    public void JellyExplode()
    {
        if (item != null && !item.IsButterfly() && !item.IsCookie() && !item.IsBombBreaker() && !item.IsColumnBreaker(item.type) && !item.IsRomBreaker(item.type) && item.type != ItemType.Coconut1Layer)
        {
            return;
        }
        if (jelly != null)
        {
            if (jelly.type == JellyType.Jelly1)
            {
                ParticleManager.Instance.SpawnParticle("Effects/Common/effect_xiaochu_jelly" + 1, transform.position, null, -2);
                // Unity's Destroy takes effect at the end of the frame, so the cached reference
                // can still be handed to CollectJelly after the field is cleared.
                Destroy(jelly.gameObject);
                Jelly cachedJelly = jelly;
                jelly = null;
                board.CollectJelly(cachedJelly);
            }
            else if (jelly.type == JellyType.Jelly2)
            {
                ParticleManager.Instance.SpawnParticle("Effects/Common/effect_xiaochu_jelly" + 2, transform.position, null, -2);
                GameObject goJelly1 = Resources.Load("Prefabs/JellyBear/jelly1") as GameObject;
                jelly.GetComponent<SpriteRenderer>().sprite = goJelly1.GetComponent<SpriteRenderer>().sprite;
                jelly.type = JellyType.Jelly1;
            }
        }
    }

    /// <summary>
    /// Plays the lock-clear sound and effect at the item's position and removes one lock level:
    /// Lock1 is destroyed and counted, and Lock2 becomes Lock1 using the lock1 prefab's sprite.
    /// Both lockScript and item are dereferenced, so both must be set. ResetDestroyingDelay(0.25f)
    /// is called on the item either way.
    /// </summary>
    public void LockExplode()
    {
        AudioManager.Instance.PlaySound("Sound/sound_clear_lock");
        //DeathAni
        GameObject gOLock = Instantiate(Resources.Load("Effects/Common/effect_xiaochu_lock1")) as GameObject;
        gOLock.transform.position = item.transform.position;
        gOLock.layer = LayerMask.NameToLayer("FX");
        // The effect object removes itself after 3 seconds.
        Destroy(gOLock, 3.0f);

        //Explode
        if (lockScript.type == LockType.Lock1)
        {
            Destroy(lockScript.gameObject);
            board.CollectLock(lockScript);     //++ 1 lock
            lockScript = null;
        }
        else if (lockScript.type == LockType.Lock2)
        {
            GameObject goLock1 = Resources.Load("Prefabs/Items/lock1") as GameObject;
            lockScript.GetComponent<SpriteRenderer>().sprite = goLock1.GetComponent<SpriteRenderer>().sprite;
            lockScript.type = LockType.Lock1;
        }
        item.ResetDestroyingDelay(0.25f);
    }

    /// <summary>
    /// Same pattern as LockExplode, applied to oil: Oil1 is counted and then destroyed, and Oil2
    /// becomes Oil1, each with its own sound and the shared oil effect at the item's position. Both
    /// oil and item must be set.
    /// </summary>
    public void OilExplode()
    {
        if (oil.type == OilType.Oil1)
        {
            AudioManager.Instance.PlaySound("Sound/sound_clear_oil");
            //DeathAni
            GameObject oilAni = Instantiate(Resources.Load("Effects/Common/effect_xiaochu_move_oil")) as GameObject;
            oilAni.transform.position = item.transform.position;
            oilAni.layer = LayerMask.NameToLayer("FX");
            Destroy(oilAni, 3.0f);

            board.CollectOil(oil);
            Destroy(oil.gameObject);
            oil = null;
        }
        else if (oil.type == OilType.Oil2)
        {
            AudioManager.Instance.PlaySound("Sound/sound_clear_oil2");
            //DeathAni
            GameObject oilAni = Instantiate(Resources.Load("Effects/Common/effect_xiaochu_move_oil")) as GameObject;
            oilAni.transform.position = item.transform.position;
            oilAni.layer = LayerMask.NameToLayer("FX");
            Destroy(oilAni, 3.0f);

            GameObject goOil1 = Resources.Load("Prefabs/Items/Oil1") as GameObject;
            oil.GetComponent<SpriteRenderer>().sprite = goOil1.GetComponent<SpriteRenderer>().sprite;
            oil.type = OilType.Oil1;
        }
        item.ResetDestroyingDelay(0.25f);
    }

    /// <summary>
    /// Calls ResetDestroying on the item when there is one; an empty cell does nothing.
    /// </summary>
    void ResetItemDestroying()
    {
        if(item != null)
        {
            item.ResetDestroying();
        }
    }
    #endregion

    #region TMCT

    /// <summary>
    /// True when this cell's item starts a line of three of its color going right or going down.
    /// For example, red at (r,c), (r,c+1) and (r,c+2) gives rightCounter 2 and returns true.
    /// Because it only looks right and down, a run is found from its leftmost or topmost cell.
    /// </summary>
    public bool CanGoToMatching()
    {
        if (!CanStoreItem())
        {
            return false;
        }
        if (this.item == null)
        {
            return false;
        }
        if (!this.item.Matchable())
        {
            return false;
        }
        int rightCounter = 0;
        int bottomCounter = 0;

        if (ColorEquals(this.RightNeighbor()))
        {
            rightCounter += 1;
        }
        if (ColorEquals(this.BottomNeighbor()))
        {
            bottomCounter += 1;
        }

        // Early exit: neither adjacent cell matches, so no run of three can start here.
        if (rightCounter < 1 && bottomCounter < 1)
        {
            return false;
        }

        // The far cell adds to the count even if the near one didn't match, so a counter reaches 2
        // only when both steps matched.
        if (this.RightNeighbor() != null && ColorEquals(this.RightNeighbor().RightNeighbor()))
        {
            rightCounter += 1;
        }
        if (this.BottomNeighbor() != null && ColorEquals(this.BottomNeighbor().BottomNeighbor()))
        {
            bottomCounter += 1;
        }

        if (rightCounter < 2 && bottomCounter < 2)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Compares another cell's item with this node's item color; a null, non-storing, empty or
    /// unmatchable cell never matches. This node's item must be set.
    /// </summary>
    public bool ColorEquals(Node comparedNode)
    {
        if (comparedNode == null)
        {
            return false;
        }
        if (!comparedNode.CanStoreItem())
        {
            return false;
        }
        if (comparedNode.item == null)
        {
            return false;
        }
        if (!comparedNode.item.Matchable())
        {
            return false;
        }
        if (comparedNode.item.color != item.color)
        {
            return false;
        }
        return true;
    }
    #endregion TMCT
}
