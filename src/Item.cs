/*
 * Drives one piece on a match-3 grid. It turns a pointer drag into a swap with a neighbouring
 * piece, makes pieces fall node by node into empty cells, changes a piece's type and sprite, and
 * destroys pieces along with their layered obstacles and breaker blasts. A drag flows from Update
 * through SwapDirection and Swap into OnCompleteSwap, which commits the node exchange and then
 * either tweens back or consumes a move and runs the combo handlers. Falling starts in FillDown or
 * Generating, and UpdateDrop then moves the piece until GetNextNodeContainer finds no further
 * node. Destruction runs Destroy, then OnStartDestroy, then OnCompleteDestroy; the node/item links
 * must always point at each other.
 */
using DG.Tweening;
using Newtonsoft.Json;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each instance is parented under its node's transform. Board is read through node, so node must
/// be assigned before Start runs and before any method that touches the board.
/// </summary>
public class Item : MonoBehaviour
{
    /// <summary>
    /// Pointer position in world space at drag start. Update subtracts the current pointer from it
    /// on every dragging frame.
    /// </summary>
    public Vector3 mousePosition = Vector3.zero;

    /// <summary>
    /// Start position minus current pointer, so the sign is inverted: dragging right gives a
    /// negative x. For example, start x 2.0 and pointer x 2.3 give -0.3, and SwapDirection then
    /// picks the right neighbour.
    /// </summary>
    public Vector3 deltaPosition = Vector3.zero;

    /// <summary>
    /// Unit axis chosen once per drag. While it stays zero, Update keeps calling SwapDirection;
    /// Reset sets it back to zero.
    /// </summary>
    public Vector3 swapDirection = Vector3.zero;

    /// <summary>
    /// Cleared to zero when a path drop completes in OnCompleteDrop.
    /// </summary>
    public Vector3 spawnPoint = Vector3.zero;

    /// <summary>
    /// Duration in seconds of both the swap tween and the swap-back tween.
    /// </summary>
    [HideInInspector]
    public float swapTime = 0.2f;

    public iTween.EaseType swapEase = iTween.EaseType.easeInOutSine;

    /// <summary>
    /// Duration of the scale-to-zero in Destroy, and the base duration of the move and shrink in
    /// DestroyByCombine.
    /// </summary>
    public float destroyTime = 0.35f;

    public iTween.EaseType destroyItweenEaseType = iTween.EaseType.easeInOutQuart;

    private float dropTime = 0.1f;

    /// <summary>
    /// Node the item occupies now. AttachTo, SwapItem and SwapItemBack keep node.item pointing back
    /// at this item.
    /// </summary>
    public Node node;

    /// <summary>
    /// Swap partner cell picked by SwapDirection. SwapItem moves this item into it, and
    /// SwapItemBack uses it to restore the partner's original cell.
    /// </summary>
    public Node neighborNode;

    /// <summary>
    /// Item that sat in neighborNode when the swap began. Reset clears it, so it is valid only
    /// between SwapDirection and the end of the swap.
    /// </summary>
    public Item swapItem;

    /// <summary>
    /// Oil overlay carried by the item. While it is present, Destroy and DestroyByCombine peel one
    /// oil layer through MovableOilExplode instead of removing the item.
    /// </summary>
    public MovableOil movableOil;

    /// <summary>
    /// Child object that shows the sprite. Start creates it and moves the root renderer's sprite
    /// onto it, so the punch and scale tweens on child 0 leave the root transform untouched.
    /// </summary>
    public GameObject goSprite;

    private Transform transform_goSprite;

    /// <summary>
    /// Pooled Spine object used for rainbow and breaker visuals. It goes back to the pool via
    /// Recircle when replaced or destroyed.
    /// </summary>
    private GameObject goSpineSprite;

    public ItemType type;

    /// <summary>
    /// Blast override read by OnStartDestroy before the item's own breaker type. Combo handlers set
    /// it, for example to Cross for two line breakers.
    /// </summary>
    public BreakerEffect effect;

    /// <summary>
    /// True while the pointer holds this item; Update only tracks the drag when it is set.
    /// </summary>
    public bool drag;

    /// <summary>
    /// Real time of the last landing, written when UpdateDrop stops the fall.
    /// </summary>
    public float lastDropOverTime;

    /// <summary>
    /// One-based colour index. Asset paths use color minus 1, so colour 3 loads
    /// "Prefabs/Cookies/f2".
    /// </summary>
    public int color;

    /// <summary>
    /// Radius handed to Board.GetDiamondNodes when the bomb blasts. It is raised to 3 when two
    /// bombs are swapped together, and copied to the respawned bomb.
    /// </summary>
    public int bombRange = 2;

    public int timebombNumber = -1;

    /// <summary>
    /// Remaining layers for chocolate, cake, hard stone and firefly box. Each hit lowers it, and
    /// the item is rebuilt or cleared from the new value.
    /// </summary>
    public int layerNumber = -1;

    /// <summary>
    /// Type spawned into this node when the item finishes dying. Writing the field directly, as
    /// SetToSecondBomb does, skips the sound that the Next setter plays.
    /// </summary>
    public ItemType next;

    /// <summary>
    /// Set as soon as Destroy or DestroyByCombine proceeds. It stops repeated destroys and blocks
    /// swaps on this item and on items above it through CanSwap.
    /// </summary>
    public bool destroying;

    /// <summary>
    /// Waypoints for Drop. Drop prepends one-node steps above the first point until the path starts
    /// at the item's height.
    /// </summary>
    internal List<Vector3> dropPath = new List<Vector3>();

    public bool dropping;

    private bool showing;

    private SpriteRenderer spriteRenderer;

    public Animator m_Animator;

    public Vector3 targetPosition;

    public GameObject rainbowHitEffect;

    /// <summary>
    /// Set once the item is aimed one node below a linked source cell. The next arrival in
    /// UpdateDrop then teleports the item above the linked destination.
    /// </summary>
    private bool exitTheFromNode;

    private float gravity = 9f;

    /// <summary>
    /// Current fall speed. Every UpdateDrop step adds Board.gravity times delta to it, and landing
    /// resets it to Board.speed.
    /// </summary>
    private float speed = 11f;

    private float orignSpeed = 11f;

    public bool click;

    public bool swapping;

    public bool toBeCombine;

    public bool toBeDropPunch;

    /// <summary>
    /// Fall speed at the moment of landing, kept for later punch effects.
    /// </summary>
    public float toBeDropPunchSpeed;

    /// <summary>
    /// While true, CanSwap refuses this item.
    /// </summary>
    public bool prepareToMove;

    /// <summary>
    /// Marks a bomb as armed to go off again. Matchable and Destroyable both return false for it,
    /// so ordinary Destroy calls do nothing; Update later forces its destruction once it is at
    /// rest.
    /// </summary>
    public bool isSecondBomb;

    private bool playedDropAnim;

    /// <summary>
    /// Time spent destroying. After it exceeds one second, Update clears destroying so the
    /// butterfly can be hit again.
    /// </summary>
    private float butterflyDestroyTime;

    private Transform m_Transform;

    private float dropStopTimer;

    private List<Item> listOnCompleteSwapMatchesHere = new List<Item>();

    private List<Item> listOnCompleteSwapMatchesNeighbor = new List<Item>();

    /// <summary>
    /// Inverse of Destroy's destroyNeighbour argument. OnStartDestroy reads it to decide whether
    /// the board damages the adjacent cells.
    /// </summary>
    public bool dontDestroyNeighbor;

    public bool rainbowDestroying;

    /// <summary>
    /// Set when SetNextByHide has already placed a hidden item in the node, so OnCompleteDestroy
    /// must not clear node.item.
    /// </summary>
    private bool useHideConfig;

    /// <summary>
    /// Set while a factory waits to produce. OnHit ignores hits during that time.
    /// </summary>
    public bool inProducing;

    /// <summary>
    /// Game time before which further factory hits are ignored; each counted hit pushes it 0.2
    /// seconds ahead.
    /// </summary>
    public float hitTimer;

    /// <summary>
    /// Guarantees that Board.CollectItem runs once per item, whether DestroyByCombine or
    /// OnCompleteDestroy gets there first.
    /// </summary>
    private bool collected;

    [Space(20f)]
    [Header("炸弹参数")]
    public float bombDestroyAfterTime = 0.5f;

    /// <summary>
    /// When set, Start pops the sprite in from zero scale once and then clears the flag.
    /// </summary>
    public bool showSpawnAnim;

    public bool inShakeScale;

    public bool destroyingRainbow;

    internal bool toBeDestroy;

    /// <summary>
    /// Chooses whether Start plays the Spine "create" clip before looping "normal", or starts
    /// directly on "normal".
    /// </summary>
    public bool showSpineAnimCreate = true;

    private float timerSecondBomb;

    /// <summary>
    /// Caches goSprite.transform on first read and returns the cached transform after that.
    /// </summary>
    public Transform Transform_goSprite
    {
        get
        {
            if (transform_goSprite == null)
            {
                transform_goSprite = goSprite.transform;
            }
            return transform_goSprite;
        }
    }

    /// <summary>
    /// The rainbow piece is drawn by its Spine object; every other type uses the plain sprite
    /// child.
    /// </summary>
    public GameObject ChildSpriteGameObject
    {
        get
        {
            if (type == ItemType.CookieRainbow)
            {
                return goSpineSprite;
            }
            return goSprite;
        }
    }

    /// <summary>
    /// Setting Next plays the creation sound before storing the type.
    /// </summary>
    public ItemType Next
    {
        get
        {
            return next;
        }
        set
        {
            AudioManager.Instance.PlaySound("Sound/sound_create");
            next = value;
        }
    }

    /// <summary>
    /// The plain chocolate plus the six layered chocolate types count; every other type returns
    /// false.
    /// </summary>
    public static bool IsChocolate(ItemType itemType)
    {
        if (itemType == ItemType.Chocolate || itemType == ItemType.Chocolate1Layer || itemType == ItemType.Chocolate2Layer || itemType == ItemType.Chocolate3Layer || itemType == ItemType.Chocolate4Layer || itemType == ItemType.Chocolate5Layer || itemType == ItemType.Chocolate6Layer)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Matches any ItemType whose enum name contains "Butterfly". The instance IsButterfly lists
    /// six members explicitly instead.
    /// </summary>
    public static bool IsButterfly(ItemType itemType)
    {
        string name = Enum.GetName(typeof(ItemType), itemType);
        if (name.Contains("Butterfly"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reached through node, so it throws if node is unset.
    /// </summary>
    public Board Board
    {
        get
        {
            return node.board;
        }
    }

    /// <summary>
    /// Caches the transform and root renderer, and pins local z at 9; Update repeats the z pin
    /// every frame.
    /// </summary>
    private void Awake()
    {
        m_Transform = base.transform;
        spriteRenderer = GetComponent<SpriteRenderer>();
        Vector3 localPosition = m_Transform.localPosition;
        localPosition.z = 9f;
        m_Transform.localPosition = localPosition;
    }

    /// <summary>
    /// Copies fall speed and gravity from the board, starts the Spine clip for rainbow and
    /// breakers, and then splits the sprite onto a child for pieces that move or sit under a lock
    /// or oil.
    /// </summary>
    private void Start()
    {
        speed = Board.speed;
        gravity = Board.gravity;
        if (IsRainbowBreaker() || IsBombBreaker() || IsColOrRowBreaker())
        {
            if (showSpineAnimCreate)
            {
                goSpineSprite.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "create", false);
                goSpineSprite.GetComponent<SkeletonAnimation>().AnimationState.AddAnimation(0, "normal", true, 1f);
            }
            else
            {
                goSpineSprite.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "normal", true);
            }
        }
        // Static pieces with no lock or oil, timebombs, rainbows and breakers keep drawing on the
        // root or through Spine, so the child split is skipped.
        if (!Movable() && node.oil == null && node.lockScript == null || this.IsTimebomb() || IsRainbowBreaker() || IsBombBreaker() || IsColOrRowBreaker())
        {
            return;
        }
        // A monster takes its visual from a loaded prefab child, and the root renderer is hidden.
        if (IsMonster())
        {
            goSprite = (GameObject)UnityEngine.Object.Instantiate(ResMgr.GetInstance().LoadAssetSync("Prefabs/Items/monsterItem", null), base.transform);
            base.gameObject.GetComponent<SpriteRenderer>().enabled = false;
            return;
        }
        // The new child takes sibling index 0 because UpdateDrop, DestroyByCombine and the blast
        // punches all treat GetChild(0) as the visual.
        GameObject spriteObject = new GameObject("Sprite");
        goSprite = spriteObject;
        spriteObject.transform.SetParent(base.transform);
        spriteObject.transform.SetSiblingIndex(0);
        // Inserting the child moved the former first child to index 1. It is nested under the
        // sprite and lowered by 0.15 so that it follows the sprite's punch and scale tweens.
        if (base.transform.childCount > 1)
        {
            base.transform.GetChild(1).SetParent(base.transform.GetChild(0));
            Vector3 localPosition = spriteObject.transform.GetChild(0).localPosition;
            if (type != ItemType.CookieRainbow || !IsChocolate() || !IsBombBreaker() || !IsColOrRowBreaker())
            {
                spriteObject.transform.GetChild(0).localPosition = new Vector3(0f, -0.15f, localPosition.z);
            }
        }
        // With a movable oil overlay, the nested child is put back at the sprite's origin.
        if (movableOil != null)
        {
            goSprite.transform.GetChild(0).localPosition = Vector3.zero;
        }
        spriteObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        SpriteRenderer spriteRenderer = spriteObject.AddComponent<SpriteRenderer>();
        // Without a root renderer there is nothing to copy, and the new child stays empty.
        if (this.spriteRenderer == null)
        {
            return;
        }
        // The sprite and sorting order are copied, and the root sprite is then blanked so the
        // piece is drawn once.
        spriteRenderer.sprite = this.spriteRenderer.sprite;
        spriteRenderer.sortingOrder = this.spriteRenderer.sortingOrder;
        this.spriteRenderer.sprite = null;
        if (showSpawnAnim)
        {
            // The pop-in runs on the child over 0.8 seconds with a bounce ease.
            spriteRenderer.transform.localScale = Vector3.zero;
            spriteRenderer.transform.DOScale(Vector3.one, 0.8f).SetEase(Ease.OutBounce);
            showSpawnAnim = false;
        }
    }

    private void Update()
    {
        // About once a second, an armed bomb that is not falling and has no open cell below it is
        // destroyed with forced true. Forcing is needed because Destroyable returns false while
        // isSecondBomb is set.
        timerSecondBomb += UnityEngine.Time.deltaTime;
        if (IsBombBreaker() && isSecondBomb && timerSecondBomb > 1f)
        {
            timerSecondBomb = 0f;
            if (!dropping && GetNextNodeContainer() == null)
            {
                Destroy(true, false);
            }
        }
        // A butterfly stuck in destroying for over a second has the flag cleared, so later hits
        // can reach it again.
        if (this.IsButterfly())
        {
            if (butterflyDestroyTime > 1f)
            {
                destroying = false;
                butterflyDestroyTime = 0f;
            }
            if (destroying)
            {
                butterflyDestroyTime += UnityEngine.Time.deltaTime;
            }
            else
            {
                butterflyDestroyTime = 0f;
            }
        }
        // The nested visual of these types is kept at the sprite child's origin.
        if (type == ItemType.CookieRainbow || IsChocolate() || IsColOrRowBreaker() || IsBombBreaker())
        {
            if (m_Transform.childCount > 0 && m_Transform.GetChild(0).childCount > 0 && goSprite != null && Transform_goSprite.childCount > 0)
            {
                Transform_goSprite.GetChild(0).localPosition = new Vector3(0f, 0f, m_Transform.position.z);
            }
        }
        // Re-pins local z at 9 each frame, whatever moved the item.
        Vector3 localPosition = m_Transform.localPosition;
        localPosition.z = 9f;
        m_Transform.localPosition = localPosition;
        // The direction is settled once the drag passes SwapDirection's 0.1 threshold. Until then
        // swapDirection stays zero and the check repeats next frame.
        if (drag)
        {
            deltaPosition = mousePosition - GetMousePosition();
            if (swapDirection == Vector3.zero)
            {
                SwapDirection(deltaPosition);
            }
        }
    }

    /// <summary>
    /// Tapping a bomb or line breaker spends a move and fires it. For a bomb, SetToSecondBomb makes
    /// Destroyable false, so this Destroy returns early and the blast comes from Update's timed
    /// forced destroy. A locked bomb is not armed and blasts at once.
    /// </summary>
    public void OnClick()
    {
        if (IsBombBreaker())
        {
            SetToSecondBomb();
        }
        if (IsBombBreaker() || IsColOrRowBreaker())
        {
            Board.SetNextHintTime();
            Board.StopHintAnim();
            Board.canMoveMonster = true;
            Board.canRoadMove = true;
            Board.MoveLeft--;
            Board.UpdateTimebomb();
            Destroy(false, true);
            Board.FindMatches();
        }
    }

    /// <summary>
    /// True only when none of the four orthogonal neighbours holds a movable item. Off-board or
    /// empty neighbours count as free.
    /// </summary>
    public bool CanSingleClick()
    {
        Node bottom = this.node.BottomNeighbor();
        Node left = this.node.leftNeighbor();
        Node top = this.node.TopNeighbor();
        Node right = this.node.RightNeighbor();
        if (bottom != null && bottom.item != null && bottom.item.Movable())
        {
            return false;
        }
        if (left != null && left.item != null && left.item.Movable())
        {
            return false;
        }
        if (top != null && top.item != null && top.item.Movable())
        {
            return false;
        }
        if (right != null && right.item != null && right.item.Movable())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only MoveStaticStone types refuse to swap.
    /// </summary>
    public bool Swapable()
    {
        if (IsMoveStaticStone(type))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Refuses a busy item, then walks down the column. Any item still falling into an open cell or
    /// being destroyed blocks the swap; the walk ends at an immovable item, the bottom edge, a cell
    /// that cannot store items, or immediately in multi-link mode.
    /// </summary>
    public bool CanSwap()
    {
        if (dropping || destroying || swapping || Board.roadMoveItemList.Contains(this) || prepareToMove || isSecondBomb)
        {
            return false;
        }
        if (!Swapable())
        {
            return false;
        }
        Node cell = this.node;
        while (cell != null)
        {
            if (cell.item != null)
            {
                if (cell.item != null && !cell.item.Movable())
                {
                    break;
                }
                if (cell.item != null && cell.item.destroying)
                {
                    return false;
                }
                if (cell.item.Movable() && cell.item.GetNextNodeContainer() != null)
                {
                    return false;
                }
            }
            // In multi-link mode only the item's own cell is checked.
            if (Board.multiFromTo)
            {
                break;
            }
            // A single-link source continues the walk at its destination instead of the cell
            // below.
            if (Board.fromToNodeDict.ContainsKey(cell))
            {
                cell = Board.fromToNodeDict[cell];
                continue;
            }
            if (cell.BottomNeighbor() == null)
            {
                break;
            }
            cell = cell.BottomNeighbor();
            if (!cell.CanStoreItem())
            {
                break;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns any previous Spine object to the pool and fetches one skinned for the current type.
    /// Callers must set type first, as ChangeSprite does before calling it.
    /// </summary>
    public void SetSpineSprite()
    {
        if (goSpineSprite != null)
        {
            goSpineSprite.GetComponent<SpinePoolObject>().Recircle();
        }
        goSpineSprite = SpriteSpineManager.Instance.GetSpine("Prefabs/SpineAnim/SpineSymbol", Configure.GetSpineSymbolSkinName(type), "normal");
        goSpineSprite.transform.SetParent(base.transform);
        goSpineSprite.transform.localPosition = Vector3.zero;
        goSpineSprite.GetComponent<MeshRenderer>().sortingOrder = Configure.orderItem;
        goSpineSprite.layer = LayerMask.NameToLayer("Default");
    }

    /// <summary>
    /// Advances a falling item by one time step of delta. When it reaches its target node it either
    /// chains into the next open node without stopping, or lands, plays the punch and asks the
    /// board to look for matches.
    /// </summary>
    public void UpdateDrop(float delta)
    {
        // A swap tween owns the position, so the fall pauses.
        if (swapping)
        {
            return;
        }
        if (dropping)
        {
            // Landing state is cleared on every falling step and set again only when the item
            // actually lands.
            playedDropAnim = false;
            toBeDropPunch = false;
            dropStopTimer = 0f;
            // Target z is matched to the item's z so distance and direction are measured in the
            // board plane only.
            targetPosition.z = base.transform.position.z;
            Vector3 toTarget = targetPosition - base.transform.position;
            // The vertical part always points down, so the item never climbs. A target level with
            // or above it is treated as reached through the toTarget.y >= 0 test below.
            toTarget.y = 0f - Mathf.Abs(toTarget.y);
            // Gravity accumulates. With speed 11, gravity 9 and delta 0.02, speed becomes 11.18
            // and the step is about 0.224 units.
            speed += Board.gravity * delta;
            Vector3 step = toTarget.normalized * speed * delta;
            float distance = Vector3.Distance(base.transform.position, targetPosition);
            bool overshoots = false;
            // The item moves only if the step would not carry it past the target; otherwise the
            // arrival branch handles it.
            if (distance > step.magnitude)
            {
                base.transform.position += toTarget.normalized * speed * delta;
                toTarget = targetPosition - base.transform.position;
            }
            else
            {
                overshoots = true;
            }
            // Arrival means within Board.itemArriveDistance, no longer above the target, or about
            // to overshoot.
            if (distance <= Board.itemArriveDistance || toTarget.y >= 0f || overshoots)
            {
                bool canLand = true;
                // Teleport handling for linked cells runs first and clears canLand when it fires,
                // so the chaining and landing below are skipped for this frame.
                if (Board.multiFromTo)
                {
                    foreach (KeyValuePair<Node, List<Node>> dictMultipleNodeFromTo in Board.dictMultipleNodeFromTo)
                    {
                        if (dictMultipleNodeFromTo.Value.Find((Node a) => a == node) != null)
                        {
                            // Passing through a linked pair of nodes. The item has just gone one
                            // cell below the source node, so it is teleported to one cell above
                            // its new node and continues falling into it. canLand false skips the
                            // normal landing logic for this frame.
                            if (exitTheFromNode)
                            {
                                exitTheFromNode = false;
                                Vector3 aboveNode = node.cacheTransform.position + new Vector3(0f, Board.nodeSize, 0f);
                                aboveNode.z = base.transform.position.z;
                                base.transform.position = aboveNode;
                                targetPosition = aboveNode - new Vector3(0f, Board.nodeSize, 0f);
                                canLand = false;
                                Node nextNodeContainer = GetNextNodeContainer();
                                if (nextNodeContainer != null)
                                {
                                    SetTargetPosition(nextNodeContainer.transform.position);
                                    AttachTo(nextNodeContainer);
                                }
                            }
                        }
                    }
                }
                else if (Board.fromToNodeDict.ContainsValue(node))
                {
                    // Single-link version of the teleport: the node is a destination, and the item
                    // had been aimed one node below its source.
                    if (exitTheFromNode)
                    {
                        exitTheFromNode = false;
                        Vector3 aboveNode = this.node.cacheTransform.position + new Vector3(0f, Board.nodeSize, 0f);
                        aboveNode.z = base.transform.position.z;
                        base.transform.position = aboveNode;
                        targetPosition = aboveNode - new Vector3(0f, Board.nodeSize, 0f);
                        canLand = false;
                        Node nextNodeContainer = GetNextNodeContainer();
                        if (nextNodeContainer != null)
                        {
                            SetTargetPosition(nextNodeContainer.transform.position);
                            AttachTo(nextNodeContainer);
                        }
                    }
                }
                // After a teleport the item keeps falling on later frames.
                if (Board.multiFromTo)
                {
                    if (!canLand)
                    {
                        return;
                    }
                    // Continuing into the next open node keeps the current speed, so a column of
                    // drops accelerates smoothly instead of stopping at each cell.
                    Node nextNodeContainer = GetNextNodeContainer();
                    if (nextNodeContainer != null)
                    {
                        // When the next node is reached through a link from this cell, the target
                        // is one node below the source, so the item visibly leaves before it is
                        // teleported.
                        if (Board.dictMultipleNodeFromTo.ContainsKey(node) && Board.dictMultipleNodeFromTo[node].Find((Node a) => a == nextNodeContainer) != null)
                        {
                            SetTargetPosition(node.transform.position - new Vector3(0f, Board.nodeSize, 0f));
                            exitTheFromNode = true;
                        }
                        else
                        {
                            SetTargetPosition(nextNodeContainer.transform.position);
                        }
                        // Attaching now claims the next node, so other items see it as occupied.
                        AttachTo(nextNodeContainer);
                        // The step computed this frame is applied, so no motion is lost at the
                        // node boundary.
                        base.transform.position += step;
                    }
                    else
                    {
                        // Landing: the item stops, leaves DroppingItemList, and its visual child
                        // punches by an amount scaled by speed. At speed 11 the position punch is
                        // -0.01 × 17.6 = -0.176 on y.
                        dropStopTimer = 0f;
                        dropping = false;
                        toBeDropPunch = true;
                        toBeDropPunchSpeed = speed;
                        if (node.board.DroppingItemList.Contains(this))
                        {
                            node.board.DroppingItemList.Remove(this);
                        }
                        if (base.transform.childCount > 0 && base.transform.GetChild(0) != null)
                        {
                            // Completion callbacks restore the child's local position and scale
                            // after the punch.
                            base.transform.GetChild(0).transform.DOPunchPosition(new Vector3(0f, -0.01f * (speed * 1.6f), 0f), Board.itemDropPunchPosition.duration, Board.itemDropPunchPosition.vibrato).onComplete = delegate
                            {
                                if (base.transform.GetChild(0) != null)
                                {
                                    base.transform.GetChild(0).transform.localPosition = Vector3.zero;
                                }
                            };
                            base.transform.GetChild(0).transform.DOPunchScale(new Vector3(0f, 0.01f * (speed * 1.6f), 0f), Board.itemDropPunchScale.duration, Board.itemDropPunchScale.vibrato).onComplete = delegate
                            {
                                if (base.transform.GetChild(0) != null)
                                {
                                    base.transform.GetChild(0).transform.localScale = Vector3.one;
                                }
                            };
                        }
                        // Match search is requested before the root snaps to the target, while the
                        // punch still runs on the child.
                        FindDestroyAfterDropdown();
                        base.transform.position = targetPosition;
                        // Speed goes back to the board's starting speed for the next fall.
                        speed = Board.speed;
                        lastDropOverTime = UnityEngine.Time.realtimeSinceStartup;
                    }
                }
                else
                {
                    // Same flow with single links from fromToNodeDict.
                    if (!canLand)
                    {
                        return;
                    }
                    Node nextNodeContainer = GetNextNodeContainer();
                    if (nextNodeContainer != null)
                    {
                        // The outgoing link is recognised when this node is a link source and the
                        // next node is a link destination.
                        if (Board.fromToNodeDict.ContainsValue(nextNodeContainer) && Board.fromToNodeDict.ContainsKey(node))
                        {
                            SetTargetPosition(node.transform.position - new Vector3(0f, Board.nodeSize, 0f));
                            exitTheFromNode = true;
                        }
                        else
                        {
                            SetTargetPosition(nextNodeContainer.transform.position);
                        }
                        AttachTo(nextNodeContainer);
                        base.transform.position += step;
                    }
                    else
                    {
                        // Landing, identical to the multi-link branch.
                        dropStopTimer = 0f;
                        dropping = false;
                        toBeDropPunch = true;
                        toBeDropPunchSpeed = speed;
                        if (node.board.DroppingItemList.Contains(this))
                        {
                            node.board.DroppingItemList.Remove(this);
                        }
                        if (base.transform.childCount > 0 && base.transform.GetChild(0) != null)
                        {
                            base.transform.GetChild(0).transform.DOPunchPosition(new Vector3(0f, -0.01f * (speed * 1.6f), 0f), Board.itemDropPunchPosition.duration, Board.itemDropPunchPosition.vibrato).onComplete = delegate
                            {
                                if (base.transform.GetChild(0) != null)
                                {
                                    base.transform.GetChild(0).transform.localPosition = Vector3.zero;
                                }
                            };
                            base.transform.GetChild(0).transform.DOPunchScale(new Vector3(0f, 0.01f * (speed * 1.6f), 0f), Board.itemDropPunchScale.duration, Board.itemDropPunchScale.vibrato).onComplete = delegate
                            {
                                if (base.transform.GetChild(0) != null)
                                {
                                    base.transform.GetChild(0).transform.localScale = Vector3.one;
                                }
                            };
                        }
                        FindDestroyAfterDropdown();
                        base.transform.position = targetPosition;
                        speed = Board.speed;
                        lastDropOverTime = UnityEngine.Time.realtimeSinceStartup;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Delegates to the board's post-drop match search.
    /// </summary>
    public void FindDestroyAfterDropdown()
    {
        node.board.FindMatchesAfterDrop();
    }

    /// <summary>
    /// The five layered stones and the oil stone count; moving static stones and hard stones do
    /// not.
    /// </summary>
    public static bool IsStone(ItemType type)
    {
        if (type == ItemType.Stone1Layer || type == ItemType.Stone2Layer || type == ItemType.Stone3Layer || type == ItemType.Stone4Layer || type == ItemType.Stone5Layer || type == ItemType.StoneOil)
        {
            return true;
        }
        return false;
    }

    private void ResetDropping()
    {
        dropping = false;
    }

    private void FixedUpdate()
    {
    }

    /// <summary>
    /// Places a newly made item one node above its cell and starts it falling into that cell. It is
    /// registered in DroppingItemList only once.
    /// </summary>
    public void Generating()
    {
        base.transform.position += new Vector3(0f, Board.nodeSize, 0f);
        dropping = true;
        if (!node.board.DroppingItemList.Contains(this))
        {
            node.board.DroppingItemList.Add(this);
        }
        SetTargetPosition(node.transform.position);
    }

    /// <summary>
    /// Keeps the item's own z so the target never changes depth.
    /// </summary>
    public void SetTargetPosition(Vector3 target)
    {
        targetPosition = target;
        targetPosition.z = base.transform.position.z;
    }

    /// <summary>
    /// Picks the cell this item falls into next, or null. Link destinations come first: in
    /// multi-link mode the first empty storable cell in list order, otherwise the single mapped
    /// cell. Then the cell straight below, then bottom-left, then bottom-right, each subject to the
    /// wall bar checks.
    /// </summary>
    public Node GetNextNodeContainer()
    {
        Vector2 cell = new Vector2(node.i, node.j);
        Vector2Int cellInt = new Vector2Int(node.i, node.j);
        if (Board.multiFromTo)
        {
            if (LevelLoader.Instance.dictMultipleFromTo.ContainsKey(cellInt))
            {
                Vector2Int destination = Vector2Int.zero;
                for (int i = 0; i < LevelLoader.Instance.dictMultipleFromTo[cellInt].Count; i++)
                {
                    destination = LevelLoader.Instance.dictMultipleFromTo[cellInt][i];
                    Node target = Board.GetNode(destination.x, destination.y);
                    if (target != null && target.item == null && target.CanStoreItem())
                    {
                        return target;
                    }
                }
            }
        }
        else if (LevelLoader.Instance.fromToDict.ContainsKey(cell))
        {
            Vector2 destination = Vector2.zero;
            LevelLoader.Instance.fromToDict.TryGetValue(cell, out destination);
            Node target = Board.GetNode((int)destination.x, (int)destination.y);
            if (target != null && target.item == null && target.CanStoreItem())
            {
                return target;
            }
        }
        Node bottom = node.BottomNeighbor();
        Node bottomLeft = node.BottomLeftNeighbor();
        Node bottomRight = node.BottomRightNeighbor();
        // Straight down needs the lower cell to accept a fill from this node and to have no top
        // bar.
        if (bottom != null && bottom.CanFillDown(node) && !bottom.topBar)
        {
            return bottom;
        }
        // Bottom-left is allowed when a wall gap exists: no bottom bar here, and not both this
        // node's left bar and the diagonal's right bar; or a bottom bar here but open left and an
        // open top on the diagonal. The diagonal must also not be closed on both top and right.
        if (bottomLeft != null && ((!node.bottomBar && (!node.leftBar || !bottomLeft.rightBar)) || (node.bottomBar && !node.leftBar && !bottomLeft.topBar)) && bottomLeft.CanFillDown(node) && (!bottomLeft.topBar || !bottomLeft.rightBar))
        {
            return bottomLeft;
        }
        if (bottomRight != null && ((!node.bottomBar && (!node.rightBar || !bottomRight.leftBar)) || (node.bottomBar && !node.rightBar && !bottomRight.topBar)) && bottomRight.CanFillDown(node) && (!bottomRight.topBar || !bottomRight.leftBar))
        {
            return bottomRight;
        }
        return null;
    }

    /// <summary>
    /// Reads the level's per-cell flag, indexed by the node's board order.
    /// </summary>
    public bool IsOriginRandom()
    {
        int index = node.OrderOnBoard();
        return LevelLoader.Instance.itemDetailedInfomation[index].isOriginalRandom;
    }

    /// <summary>
    /// Picks a random colour from 1 to 5 that no orthogonal neighbour already has. Four neighbours
    /// can rule out at most four of the five colours, so at least one candidate always remains. For
    /// example, neighbours 1, 2, 2 and 4 leave 3 and 5.
    /// </summary>
    public void GenerateColor()
    {
        List<int> candidates = new List<int>();
        for (int i = 1; i < 6; i++)
        {
            bool allowed = true;
            Node neighbor = null;
            neighbor = this.node.TopNeighbor();
            if (neighbor != null && neighbor.item != null && neighbor.item.color == i)
            {
                allowed = false;
            }
            else
            {
                neighbor = this.node.leftNeighbor();
                if (neighbor != null && neighbor.item != null && neighbor.item.color == i)
                {
                    allowed = false;
                }
                else
                {
                    neighbor = this.node.RightNeighbor();
                    if (neighbor != null && neighbor.item != null && neighbor.item.color == i)
                    {
                        allowed = false;
                    }
                    else
                    {
                        neighbor = this.node.BottomNeighbor();
                        if (neighbor != null && neighbor.item != null && neighbor.item.color == i)
                        {
                            allowed = false;
                        }
                        else if (allowed)
                        {
                            candidates.Add(i);
                        }
                    }
                }
            }
        }
        int index = UnityEngine.Random.Range(0, candidates.Count);
        int newColor = candidates[index];
        color = newColor;
        ChangeSprite(newColor);
    }

    /// <summary>
    /// Only type and effect change; the sprite is untouched. Combos use it to spend the partner
    /// breaker's power.
    /// </summary>
    private void ChangeToNormalCookie()
    {
        type = ItemType.Cookie1;
        effect = BreakerEffect.None;
    }

    /// <summary>
    /// Loads the target type's prefab, falling back to ResourceManager.CreateSprite, then copies
    /// its sprite. The copy goes onto goSprite when the sprite was split, blanking the root. Type
    /// changes only when both renderers exist; on an exception the node coordinates are logged and
    /// it is rethrown.
    /// </summary>
    public void ChangeType(ItemType typeTo)
    {
        GameObject prefab = UnityEngine.Resources.Load(Configure.TypeResourcePathDict[typeTo]) as GameObject;
        if (prefab == null)
        {
            prefab = ResourceManager.CreateSprite(Configure.TypeResourcePathDict[typeTo]);
        }
        if (prefab != null)
        {
            SpriteRenderer spriteRenderer = null;
            if (goSprite != null)
            {
                spriteRenderer = goSprite.GetComponent<SpriteRenderer>();
                GetComponent<SpriteRenderer>().sprite = null;
            }
            else
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
            try
            {
                if (prefab.GetComponent<SpriteRenderer>() && spriteRenderer != null)
                {
                    spriteRenderer.sprite = prefab.GetComponent<SpriteRenderer>().sprite;
                    type = typeTo;
                }
            }
            catch (Exception)
            {
                Debug.LogError("SpriteRenderer is NULL,name=" + node.i + " " + node.j);
                throw;
            }
        }
    }

    /// <summary>
    /// Rebuilds the visual for a new colour. Eggs keep their type, cookies and butterflies switch
    /// to the same-colour member, and line and bomb breakers switch type and refresh their Spine
    /// object, then return without loading a sprite. Example: a cookie with colour 4 loads
    /// "Prefabs/Cookies/f3" and becomes Cookie4.
    /// </summary>
    public void ChangeSprite(int itemColor)
    {
        GameObject prefab = null;
        string path = string.Empty;
        if (IsEgg())
        {
            path = "Prefabs/Items/egg" + (itemColor - 1);
        }
        else if (IsCookie())
        {
            path = "Prefabs/Cookies/f" + (itemColor - 1);
            type = (ItemType)Enum.Parse(typeof(ItemType), "Cookie" + itemColor);
        }
        else
        {
            // A type missing from typePrefixDict or a failed Enum.Parse lands in the catch, which
            // logs the board order and rethrows.
            try
            {
                path = Configure.typePrefixDict[type] + (itemColor - 1);
                if (this.IsButterfly())
                {
                    type = (ItemType)Enum.Parse(typeof(ItemType), "Butterfly" + itemColor);
                }
                else if (IsColumnBreaker())
                {
                    path = Configure.typePrefixDict[type];
                    type = (ItemType)Enum.Parse(typeof(ItemType), "Cookie" + itemColor + "ColumnBreaker");
                    if (goSpineSprite != null)
                    {
                        ResetSpineSpriteGameObject();
                    }
                    return;
                }
                if (IsRowBreaker())
                {
                    path = Configure.typePrefixDict[type];
                    type = (ItemType)Enum.Parse(typeof(ItemType), "Cookie" + itemColor + "RowBreaker");
                    if (goSpineSprite != null)
                    {
                        ResetSpineSpriteGameObject();
                    }
                    return;
                }
                if (IsBombBreaker())
                {
                    path = Configure.typePrefixDict[type];
                    type = (ItemType)Enum.Parse(typeof(ItemType), "Cookie" + itemColor + "BombBreaker");
                    if (goSpineSprite != null)
                    {
                        ResetSpineSpriteGameObject();
                    }
                    return;
                }
            }
            catch (Exception)
            {
                Debug.Log("Order" + node.OrderOnBoard());
                throw;
            }
        }
        prefab = UnityEngine.Resources.Load(path) as GameObject;
        if (prefab)
        {
            // A timebomb's face is read and written through GetComponentInChildren on both the
            // prefab and this item.
            if (IsTimebomb())
            {
                GetComponentInChildren<SpriteRenderer>().sprite = prefab.GetComponentInChildren<SpriteRenderer>().sprite;
            }
            else
            {
                GetComponent<SpriteRenderer>().sprite = prefab.GetComponent<SpriteRenderer>().sprite;
            }
        }
    }

    private void ResetSpineSpriteGameObject()
    {
        SetSpineSprite();
    }

    /// <summary>
    /// color changes even when the prefab fails to load; type becomes CookieN only after a
    /// successful load.
    /// </summary>
    public void ChangeColor(int colorChange)
    {
        color = colorChange;
        GameObject prefab = null;
        prefab = UnityEngine.Resources.Load("Prefabs/Cookies/f" + (colorChange - 1)) as GameObject;
        if (prefab)
        {
            if (goSprite != null)
            {
                goSprite.GetComponent<SpriteRenderer>().sprite = prefab.GetComponent<SpriteRenderer>().sprite;
            }
            type = (ItemType)Enum.Parse(typeof(ItemType), "Cookie" + colorChange);
        }
    }

    /// <summary>
    /// Only the root sprite changes, and type stays as it is. Colours 1 to 6 map to f0 to f5; any
    /// other value leaves the sprite alone.
    /// </summary>
    public void ChangeSpriteAndType(int itemColor)
    {
        GameObject prefab = null;
        switch (itemColor)
        {
            case 1:
                prefab = UnityEngine.Resources.Load("Prefabs/Cookies/f0") as GameObject;
                break;
            case 2:
                prefab = UnityEngine.Resources.Load("Prefabs/Cookies/f1") as GameObject;
                break;
            case 3:
                prefab = UnityEngine.Resources.Load("Prefabs/Cookies/f2") as GameObject;
                break;
            case 4:
                prefab = UnityEngine.Resources.Load("Prefabs/Cookies/f3") as GameObject;
                break;
            case 5:
                prefab = UnityEngine.Resources.Load("Prefabs/Cookies/f4") as GameObject;
                break;
            case 6:
                prefab = UnityEngine.Resources.Load("Prefabs/Cookies/f5") as GameObject;
                break;
        }
        if (prefab != null)
        {
            GetComponent<SpriteRenderer>().sprite = prefab.GetComponent<SpriteRenderer>().sprite;
        }
    }

    /// <summary>
    /// Maps a cookie to the same-colour column breaker. An egg uses the digit at the end of its
    /// enum name, so Egg3 gives Cookie3ColumnBreaker. Anything else gives None.
    /// </summary>
    public ItemType GetColumnBreaker(ItemType check)
    {
        switch (check)
        {
            case ItemType.Cookie1:
                return ItemType.Cookie1ColumnBreaker;
            case ItemType.Cookie2:
                return ItemType.Cookie2ColumnBreaker;
            case ItemType.Cookie3:
                return ItemType.Cookie3ColumnBreaker;
            case ItemType.Cookie4:
                return ItemType.Cookie4ColumnBreaker;
            case ItemType.Cookie5:
                return ItemType.Cookie5ColumnBreaker;
            case ItemType.Cookie6:
                return ItemType.Cookie6ColumnBreaker;
        }
        string name = Enum.GetName(typeof(ItemType), check);
        if (name.Contains("Egg"))
        {
            int eggColor = int.Parse(name[name.Length - 1].ToString());
            return (ItemType)Enum.Parse(typeof(ItemType), "Cookie" + eggColor + "ColumnBreaker");
        }
        return ItemType.None;
    }

    /// <summary>
    /// Only the six plain cookies map to row breakers; everything else gives None.
    /// </summary>
    public ItemType GetRowBreaker(ItemType check)
    {
        switch (check)
        {
            case ItemType.Cookie1:
                return ItemType.Cookie1RowBreaker;
            case ItemType.Cookie2:
                return ItemType.Cookie2RowBreaker;
            case ItemType.Cookie3:
                return ItemType.Cookie3RowBreaker;
            case ItemType.Cookie4:
                return ItemType.Cookie4RowBreaker;
            case ItemType.Cookie5:
                return ItemType.Cookie5RowBreaker;
            case ItemType.Cookie6:
                return ItemType.Cookie6RowBreaker;
        }
        return ItemType.None;
    }

    /// <summary>
    /// Cookies, their line and bomb breakers, and butterflies map by colour. The egg and timebomb
    /// fallbacks read this item's own type rather than check, and a timebomb uses the color field.
    /// </summary>
    public ItemType GetBombBreaker(ItemType check)
    {
        switch (check)
        {
            case ItemType.Cookie1:
            case ItemType.Cookie1ColumnBreaker:
            case ItemType.Cookie1RowBreaker:
            case ItemType.Cookie1BombBreaker:
            case ItemType.Butterfly1:
                return ItemType.Cookie1BombBreaker;
            case ItemType.Cookie2:
            case ItemType.Cookie2ColumnBreaker:
            case ItemType.Cookie2RowBreaker:
            case ItemType.Cookie2BombBreaker:
            case ItemType.Butterfly2:
                return ItemType.Cookie2BombBreaker;
            case ItemType.Cookie3:
            case ItemType.Cookie3ColumnBreaker:
            case ItemType.Cookie3RowBreaker:
            case ItemType.Cookie3BombBreaker:
            case ItemType.Butterfly3:
                return ItemType.Cookie3BombBreaker;
            case ItemType.Cookie4:
            case ItemType.Cookie4ColumnBreaker:
            case ItemType.Cookie4RowBreaker:
            case ItemType.Cookie4BombBreaker:
            case ItemType.Butterfly4:
                return ItemType.Cookie4BombBreaker;
            case ItemType.Cookie5:
            case ItemType.Cookie5ColumnBreaker:
            case ItemType.Cookie5RowBreaker:
            case ItemType.Cookie5BombBreaker:
            case ItemType.Butterfly5:
                return ItemType.Cookie5BombBreaker;
            case ItemType.Cookie6:
            case ItemType.Cookie6ColumnBreaker:
            case ItemType.Cookie6RowBreaker:
            case ItemType.Cookie6BombBreaker:
            case ItemType.Butterfly6:
                return ItemType.Cookie6BombBreaker;
        }
        string name = Enum.GetName(typeof(ItemType), type);
        if (name.Contains("Egg"))
        {
            int eggColor = int.Parse(name[name.Length - 1].ToString());
            return (ItemType)Enum.Parse(typeof(ItemType), "Cookie" + eggColor + "BombBreaker");
        }
        if (name.Contains("Timebomb"))
        {
            return (ItemType)Enum.Parse(typeof(ItemType), "Cookie" + color + "BombBreaker");
        }
        return ItemType.None;
    }

    /// <summary>
    /// A horizontal-dominant direction gives a row breaker; otherwise, ties included, a column
    /// breaker. Example: (0.8, 0.3) gives a row breaker. For an existing breaker the colour digit
    /// is read at index 6, just after "Cookie", so Cookie5BombBreaker gives 5.
    /// </summary>
    public ItemType GetColRowBreaker(ItemType type, Vector3 direction)
    {
        string name = Enum.GetName(typeof(ItemType), type);
        if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
        {
            switch (type)
            {
                case ItemType.Cookie1:
                case ItemType.Butterfly1:
                    return ItemType.Cookie1RowBreaker;
                case ItemType.Cookie2:
                case ItemType.Butterfly2:
                    return ItemType.Cookie2RowBreaker;
                case ItemType.Cookie3:
                case ItemType.Butterfly3:
                    return ItemType.Cookie3RowBreaker;
                case ItemType.Cookie4:
                case ItemType.Butterfly4:
                    return ItemType.Cookie4RowBreaker;
                case ItemType.Cookie5:
                case ItemType.Butterfly5:
                    return ItemType.Cookie5RowBreaker;
                case ItemType.Cookie6:
                case ItemType.Butterfly6:
                    return ItemType.Cookie6RowBreaker;
            }
            if (name.Contains("Egg"))
            {
                int eggColor = int.Parse(name[name.Length - 1].ToString());
                return (ItemType)Enum.Parse(typeof(ItemType), "Cookie" + eggColor + "RowBreaker");
            }
            if (name.Contains("Timebomb"))
            {
                return (ItemType)Enum.Parse(typeof(ItemType), "Cookie" + color + "RowBreaker");
            }
            if (name.Contains("Breaker"))
            {
                int breakerColor = int.Parse(name[6].ToString());
                return (ItemType)Enum.Parse(typeof(ItemType), "Cookie" + breakerColor + "RowBreaker");
            }
        }
        else
        {
            switch (type)
            {
                case ItemType.Cookie1:
                case ItemType.Butterfly1:
                    return ItemType.Cookie1ColumnBreaker;
                case ItemType.Cookie2:
                case ItemType.Butterfly2:
                    return ItemType.Cookie2ColumnBreaker;
                case ItemType.Cookie3:
                case ItemType.Butterfly3:
                    return ItemType.Cookie3ColumnBreaker;
                case ItemType.Cookie4:
                case ItemType.Butterfly4:
                    return ItemType.Cookie4ColumnBreaker;
                case ItemType.Cookie5:
                case ItemType.Butterfly5:
                    return ItemType.Cookie5ColumnBreaker;
                case ItemType.Cookie6:
                case ItemType.Butterfly6:
                    return ItemType.Cookie6ColumnBreaker;
            }
            if (name.Contains("Egg"))
            {
                int eggColor = int.Parse(name[name.Length - 1].ToString());
                return (ItemType)Enum.Parse(typeof(ItemType), "Cookie" + eggColor + "ColumnBreaker");
            }
            if (name.Contains("Timebomb"))
            {
                return (ItemType)Enum.Parse(typeof(ItemType), "Cookie" + color + "ColumnBreaker");
            }
            if (name.Contains("Breaker"))
            {
                int breakerColor = int.Parse(name[6].ToString());
                return (ItemType)Enum.Parse(typeof(ItemType), "Cookie" + breakerColor + "ColumnBreaker");
            }
        }
        return ItemType.None;
    }

    /// <summary>
    /// Reparents under the new node, empties the old node, and links both ways. The old node is
    /// cleared before node is reassigned, so a null node on first attach is handled.
    /// </summary>
    public void AttachTo(Node n)
    {
        base.transform.SetParent(n.transform);
        if (node != null)
        {
            node.item = null;
        }
        node = n;
        n.item = this;
    }

    /// <summary>
    /// Clears every destroy flag and drops this item from the board's effect dictionary. Invoke
    /// calls it by name, so renaming it breaks ResetDestroyingDelay and MovableOilExplode.
    /// </summary>
    public void ResetDestroying()
    {
        destroying = false;
        toBeCombine = false;
        toBeDestroy = false;
        dontDestroyNeighbor = false;
        destroyingRainbow = false;
        if (node && node.board.dictEffectItem.ContainsKey(this))
        {
            node.board.dictEffectItem.Remove(this);
        }
    }

    /// <summary>
    /// Needs a drag longer than 0.1 world units. It picks the dominant axis, with equal magnitudes
    /// choosing none, and then a neighbour not walled off. Because delta is start minus current, a
    /// positive x means the pointer moved left, which selects the left neighbour.
    /// </summary>
    private void SwapDirection(Vector3 delta)
    {
        deltaPosition = delta;
        if (Vector3.Magnitude(deltaPosition) > 0.1f)
        {
            if (Mathf.Abs(deltaPosition.x) > Mathf.Abs(deltaPosition.y) && deltaPosition.x > 0f)
            {
                swapDirection.x = 1f;
            }
            else if (Mathf.Abs(deltaPosition.x) > Mathf.Abs(deltaPosition.y) && deltaPosition.x < 0f)
            {
                swapDirection.x = -1f;
            }
            else if (Mathf.Abs(deltaPosition.x) < Mathf.Abs(deltaPosition.y) && deltaPosition.y > 0f)
            {
                swapDirection.y = 1f;
            }
            else if (Mathf.Abs(deltaPosition.x) < Mathf.Abs(deltaPosition.y) && deltaPosition.y < 0f)
            {
                swapDirection.y = -1f;
            }
            if (swapDirection.x > 0f && !node.leftBar)
            {
                if (node != null && node.leftNeighbor() != null && node.leftNeighbor().item != null && node.leftNeighbor().item.Movable())
                {
                    neighborNode = node.leftNeighbor();
                }
            }
            else if (swapDirection.x < 0f && !node.rightBar)
            {
                if (node != null && node.RightNeighbor() != null && node.RightNeighbor().item != null && node.RightNeighbor().item.Movable())
                {
                    neighborNode = node.RightNeighbor();
                }
            }
            else if (swapDirection.y > 0f && !node.bottomBar)
            {
                if (node != null && node.BottomNeighbor() != null && node.BottomNeighbor().item != null && node.BottomNeighbor().item.Movable())
                {
                    neighborNode = node.BottomNeighbor();
                }
            }
            else if (swapDirection.y < 0f && !node.topBar && node != null && node.TopNeighbor() != null && node.TopNeighbor().item != null && node.TopNeighbor().item.Movable())
            {
                neighborNode = node.TopNeighbor();
            }
            // The partner must be idle and pass its own CanSwap; otherwise the drag is cancelled
            // through Reset.
            if (neighborNode != null && !neighborNode.item.dropping && !neighborNode.item.destroying && !neighborNode.item.swapping && neighborNode.item.CanSwap())
            {
                swapItem = neighborNode.item;
                // During the tutorial, only partners on the listed help cells are allowed, and the
                // first valid swap closes the help panel.
                if (Board.inNewbieHelp)
                {
                    if (LevelLoader.Instance.helpPointsList.Contains(new Vector2(neighborNode.i, neighborNode.j)))
                    {
                        Board.inNewbieHelp = false;
                        UnityEngine.Object.FindObjectOfType<UINewbieHelp>().Close();
                        Swap();
                    }
                    else
                    {
                        Reset();
                    }
                }
                else
                {
                    // Two monsters never swap.
                    if (IsMonster() && neighborNode.item.IsMonster())
                    {
                        Reset();
                        return;
                    }
                    Swap();
                }
            }
            else
            {
                Reset();
            }
        }
    }

    /// <summary>
    /// Schedules ResetDestroying through Unity's string-based Invoke.
    /// </summary>
    public void ResetDestroyingDelay(float delay)
    {
        Invoke("ResetDestroying", delay);
    }

    public void ResetDestroyByNodeLockOilOthers(float v, object f)
    {
    }

    public bool IsMonster()
    {
        return type == ItemType.Monster;
    }

    /// <summary>
    /// Both animators are forced to Idle, and each item tweens to the other's position. Only this
    /// item's tween carries the callbacks, so OnStartSwap and OnCompleteSwap run once per swap.
    /// </summary>
    private void Swap()
    {
        node.board.StopHintAnim();
        if (m_Animator != null)
        {
            base.gameObject.GetComponent<Animator>().CrossFade("Idle", 0f);
        }
        if (swapItem.m_Animator != null)
        {
            swapItem.gameObject.GetComponent<Animator>().CrossFade("Idle", 0f);
        }
        Vector3 thisTarget = swapItem.transform.position;
        Vector3 swapTarget = base.transform.position;
        base.gameObject.transform.DOMove(thisTarget, swapTime).SetEase(Ease.InOutSine).OnStart(OnStartSwap).OnComplete(OnCompleteSwap);
        swapItem.transform.DOMove(swapTarget, swapTime).SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// Locks further swaps on the board and marks both items as swapping, which also pauses
    /// UpdateDrop for them.
    /// </summary>
    public void OnStartSwap()
    {
        node.board.swapLock = true;
        swapping = true;
        neighborNode.item.swapping = true;
    }

    /// <summary>
    /// Commits the exchange first so the match search sees the new layout. A swap with no match and
    /// no special piece tweens back and is undone by OnCompleteSwapBack. Otherwise a move is spent,
    /// the board is told the swap caused the matches, and either the combo handlers or a plain
    /// match search run.
    /// </summary>
    public void OnCompleteSwap()
    {
        SwapItem();
        listOnCompleteSwapMatchesHere?.Clear();
        listOnCompleteSwapMatchesNeighbor?.Clear();
        listOnCompleteSwapMatchesHere = node.FindMatches(FindDirection.None, 3);
        listOnCompleteSwapMatchesNeighbor = swapItem.node.FindMatches(FindDirection.None, 3);
        int matchesHere = listOnCompleteSwapMatchesHere?.Count ?? 0;
        int matchesNeighbor = listOnCompleteSwapMatchesNeighbor?.Count ?? 0;
        bool specialSwap = false;
        // A rainbow, line breaker or bomb on either side makes the swap special.
        if (type == ItemType.CookieRainbow || swapItem.type == ItemType.CookieRainbow)
        {
            specialSwap = true;
        }
        else if (IsColOrRomBreaker(type) || swapItem.IsColOrRowBreaker())
        {
            specialSwap = true;
        }
        else if (IsBombBreaker(type) || IsBombBreaker(swapItem.type))
        {
            specialSwap = true;
        }
        // The special flag is cancelled when the partner is under movable oil, when a monster is
        // involved, for coconut with rainbow, and for rainbow with a collectable cat.
        if (specialSwap && swapItem.movableOil != null)
        {
            specialSwap = false;
        }
        if (specialSwap && (IsMonster() || swapItem.IsMonster()))
        {
            specialSwap = false;
        }
        if (specialSwap && ((IsCoconut() && swapItem.IsRainbowBreaker()) || (swapItem.IsCoconut() && IsRainbowBreaker())))
        {
            specialSwap = false;
        }
        if (specialSwap && ((IsRainbowBreaker() && swapItem.IsCollectable()) || (swapItem.IsRainbowBreaker() && IsCollectable())))
        {
            specialSwap = false;
        }
        if (matchesHere <= 0 && matchesNeighbor <= 0 && !specialSwap)
        {
            AudioManager.Instance.PlaySoundNoSwap();
            if (m_Animator != null)
            {
                m_Animator.StopPlayback();
            }
            if (swapItem.m_Animator != null)
            {
                swapItem.m_Animator.StopPlayback();
            }
            Vector3 thisTarget = swapItem.node.transform.position;
            Vector3 swapTarget = node.transform.position;
            base.gameObject.transform.DOMove(thisTarget, swapTime).SetEase(Ease.InOutSine).OnComplete(OnCompleteSwapBack);
            swapItem.transform.DOMove(swapTarget, swapTime).SetEase(Ease.InOutSine);
            return;
        }
        Board.findMatchesCauseBySwap = true;
        Board.MoveLeft--;
        Board.UpdateTimebomb();
        Board.canRoadMove = true;
        Board.canMoveMonster = true;
        FootclothSpreadBySwitch();
        // After the tweens, this minus partner equals the drag direction, since each item now sits
        // where the other started. Both nodes record it for combining.
        Vector3 combineType = base.transform.position - swapItem.transform.position;
        node.SetCombineType(combineType);
        swapItem.node.SetCombineType(combineType);
        // Each handler tests for its own pairing and does nothing otherwise, so they can all be
        // called in turn.
        if (specialSwap)
        {
            node.board.FindMatchesAfterSwitch();
            RainbowDestroy(this, swapItem);
            ColRomBreakerDestroy(this, swapItem);
            BombBreakerDestroy(this, swapItem);
            RainbowAndBombCombineDestroy(this, swapItem);
            RainbowAndColOrRowCombinedestroy(this, swapItem);
            TwoColRowCombineDestroy(this, swapItem);
            TwoBombCombineDestroy(this, swapItem);
            BombAndColRowBreakerCombineDestroy(this, swapItem);
            Reset();
        }
        else
        {
            Reset();
            node.board.checkMissionResultTimer = 0f;
            node.board.FindMatches();
        }
    }

    /// <summary>
    /// Two bombs both get radius 3 and are armed. With isSecondBomb set, their Destroy calls return
    /// early, and Update fires each one once it rests.
    /// </summary>
    private void TwoBombCombineDestroy(Item thisItem, Item otherItem)
    {
        if (this == null || otherItem == null)
        {
            return;
        }
        if (thisItem.IsBombBreaker() && otherItem.IsBombBreaker())
        {
            thisItem.bombRange = 3;
            otherItem.bombRange = 3;
            thisItem.SetToSecondBomb();
            thisItem.Destroy(false, false);
            otherItem.SetToSecondBomb();
            otherItem.Destroy(false, false);
            Board.FindMatches();
        }
    }

    /// <summary>
    /// Acts only when exactly one of the two cells has footcloth. A footcloth object is created on
    /// the bare cell, the level's footcloth target count drops by one (never below zero), and the
    /// target UI refreshes.
    /// </summary>
    private void FootclothSpreadBySwitch()
    {
        if (!(swapItem.node.footcloth != null) || !(node.footcloth != null))
        {
            if (swapItem.node.footcloth != null || node.footcloth != null)
            {
                // If this node has no footcloth it receives the new one; otherwise the partner's
                // node does.
                Node target = ((!(this.node.footcloth == null)) ? swapItem.node : this.node);
                GameObject footclothGo = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Items/footcloth"), target.transform) as GameObject;
                footclothGo.transform.localPosition = Vector3.zero;
                footclothGo.GetComponent<SpriteRenderer>().sortingOrder = 1;
                target.footcloth = footclothGo.AddComponent<Footcloth>();
                GameTarget gameTarget = LevelLoader.Instance.gameTargetData.Find((GameTarget a) => a.type == TargetType.Footcloth);
                if (gameTarget.amount > 0)
                {
                    gameTarget.amount--;
                }
                Board.targetUI.UpdateTargetAmount();
            }
        }
    }

    /// <summary>
    /// Swaps node references and parents both ways. World positions are kept by SetParent, so the
    /// tweened positions stay put.
    /// </summary>
    public void SwapItem()
    {
        if (swapItem != null)
        {
            Node oldNode = this.node;
            this.node.item = swapItem;
            neighborNode.item = this;
            this.node = neighborNode;
            swapItem.node = oldNode;
            base.transform.SetParent(neighborNode.gameObject.transform);
            swapItem.transform.SetParent(oldNode.gameObject.transform);
        }
    }

    /// <summary>
    /// Undoes SwapItem. After SwapItem, swapItem.node is this item's original cell and neighborNode
    /// is the partner's original cell.
    /// </summary>
    private void SwapItemBack()
    {
        if (swapItem != null)
        {
            Node oldNode = swapItem.node;
            node.item = swapItem;
            oldNode.item = this;
            node = swapItem.node;
            swapItem.node = neighborNode;
            base.transform.SetParent(oldNode.transform);
            swapItem.transform.SetParent(neighborNode.transform);
        }
    }

    /// <summary>
    /// The rainbow is always passed first, together with the breaker's type and colour, to
    /// Board.RainbowWithBreaker.
    /// </summary>
    private void RainbowAndColOrRowCombinedestroy(Item thisItem, Item otherItem)
    {
        if (thisItem == null || otherItem == null)
        {
            return;
        }
        if (thisItem.IsRainbowBreaker() && otherItem.IsColOrRowBreaker())
        {
            Board.RainbowWithBreaker(this, otherItem.type, otherItem.color, otherItem);
        }
        else if (thisItem.IsColOrRowBreaker() && otherItem.IsRainbowBreaker())
        {
            Board.RainbowWithBreaker(otherItem, thisItem.type, thisItem.color, thisItem);
        }
    }

    /// <summary>
    /// Same ordering as the line-breaker combo: rainbow first, bomb's type and colour after.
    /// </summary>
    private void RainbowAndBombCombineDestroy(Item thisItem, Item otherItem)
    {
        if (thisItem == null || otherItem == null)
        {
            return;
        }
        if (thisItem.IsRainbowBreaker() && otherItem.IsBombBreaker())
        {
            Board.RainbowWithBreaker(this, otherItem.type, otherItem.color, otherItem);
        }
        else if (thisItem.IsBombBreaker() && otherItem.IsRainbowBreaker())
        {
            Board.RainbowWithBreaker(otherItem, thisItem.type, thisItem.color, thisItem);
        }
    }

    /// <summary>
    /// Passes the rainbow first with the butterfly's type and colour.
    /// </summary>
    private void RainbowAndButterflyDestroy(Item thisItem, Item otherItem)
    {
        if (thisItem == null || otherItem == null)
        {
            return;
        }
        if (thisItem.IsRainbowBreaker() && otherItem.IsButterfly())
        {
            Board.RainbowWithBreaker(this, otherItem.type, otherItem.color, otherItem);
        }
        else if (thisItem.IsButterfly() && otherItem.IsRainbowBreaker())
        {
            Board.RainbowWithBreaker(otherItem, thisItem.type, thisItem.color, thisItem);
        }
    }

    /// <summary>
    /// Two line breakers: this item blasts a row and a column through the Cross effect, and the
    /// partner is demoted to a plain cookie type so it fires nothing itself.
    /// </summary>
    private void TwoColRowCombineDestroy(Item thisItem, Item otherItem)
    {
        if (this == null || otherItem == null)
        {
            return;
        }
        if (thisItem.IsColOrRowBreaker() && otherItem.IsColOrRowBreaker())
        {
            thisItem.effect = BreakerEffect.Cross;
            otherItem.ChangeToNormalCookie();
            thisItem.Destroy(false, false);
        }
    }

    /// <summary>
    /// Bomb plus line breaker in either order: this item gets BigCross, the board's inBigCross flag
    /// is set, and the partner is demoted. OnStartDestroy then hands the blast to
    /// Board.BigCrossDestroy.
    /// </summary>
    private void BombAndColRowBreakerCombineDestroy(Item item, Item swapItem)
    {
        if (item == null || swapItem == null)
        {
            return;
        }
        if (item.IsBombBreaker() && swapItem.IsColOrRowBreaker())
        {
            item.effect = BreakerEffect.BigCross;
            Board.inBigCross = true;
            swapItem.ChangeToNormalCookie();
            item.Destroy(false, true);
        }
        else if (item.IsColOrRowBreaker() && swapItem.IsBombBreaker())
        {
            item.effect = BreakerEffect.BigCross;
            Board.inBigCross = true;
            swapItem.ChangeToNormalCookie();
            item.Destroy(false, true);
        }
    }

    /// <summary>
    /// A bomb swapped with an ordinary piece is armed and destroyed. Because arming makes
    /// Destroyable false, the actual blast comes later from Update.
    /// </summary>
    private void BombBreakerDestroy(Item item, Item swapItem)
    {
        if (IsBombBreaker(item.type) && (swapItem.IsCookie() || item.Movable()) && !swapItem.IsRainbowBreaker() && !swapItem.IsColOrRowBreaker())
        {
            item.SetToSecondBomb();
            item.Destroy(false, false);
        }
        else if (IsBombBreaker(swapItem.type) && (item.IsCookie() || item.Movable()) && !item.IsRainbowBreaker() && !item.IsColOrRowBreaker())
        {
            swapItem.SetToSecondBomb();
            swapItem.Destroy(false, false);
        }
    }

    /// <summary>
    /// Arms an uncovered, destroyable bomb: next becomes the same-colour bomb, so OnCompleteDestroy
    /// respawns a bomb carrying isSecondBomb and bombRange. A bomb already armed, or under a lock
    /// or oil, is left alone.
    /// </summary>
    public void SetToSecondBomb()
    {
        if (IsBombBreaker() && !isSecondBomb && Destroyable() && node != null && node.lockScript == null && node.oil == null && movableOil == null)
        {
            next = GetBombBreaker(type);
            isSecondBomb = true;
        }
    }

    /// <summary>
    /// A rainbow with a coloured piece clears that colour through the board; two rainbows use the
    /// board's two-rainbow blast.
    /// </summary>
    private void RainbowDestroy(Item thisItem, Item otherItem)
    {
        if (thisItem.type == ItemType.CookieRainbow && (otherItem.IsCookie() || otherItem.IsCoconut() || otherItem.IsTimebomb() || otherItem.IsEgg() || otherItem.IsButterfly()))
        {
            Board.RainbowDestroy(thisItem, otherItem.color, otherItem);
        }
        else if (otherItem.type == ItemType.CookieRainbow && (thisItem.IsCookie() || thisItem.IsCoconut() || thisItem.IsTimebomb() || thisItem.IsEgg() || thisItem.IsButterfly()))
        {
            Board.RainbowDestroy(otherItem, thisItem.color, thisItem);
        }
        else if (thisItem.type == ItemType.CookieRainbow && otherItem.type == ItemType.CookieRainbow)
        {
            Board.TwoRainbowDestroy(thisItem, otherItem);
        }
    }

    private void DestroyAllItems()
    {
        Board.DestroyAllItems(this);
    }

    /// <summary>
    /// Grows a radius at 5 units per second up to 20, which takes about four seconds. Each item
    /// from the starting snapshot is destroyed once when it falls inside the radius, and movable
    /// ones are punched away with strength bombPower divided by the square root of their distance;
    /// bombPower 2 at distance 4 gives 1.
    /// </summary>
    private IEnumerator DestroyALlItemsCoroutine()
    {
        yield return Yielders.GetWaitForSeconds(0.1f);
        List<Item> items = Board.GetListItem();
        List<Item> effectedItems = new List<Item>();
        float effectRaidus = 0f;
        Board.inBreakerEffect = true;
        Vector3 startPos = base.transform.position;
        while (effectRaidus < 20f)
        {
            effectRaidus += UnityEngine.Time.deltaTime * 5f;
            Debug.DrawLine(startPos, startPos + effectRaidus * Vector3.right);
            foreach (Item item in items)
            {
                if (!effectedItems.Contains(item) && item != null && !(effectRaidus <= Vector3.Distance(item.transform.position, startPos)))
                {
                    effectedItems.Add(item);
                    Node itemNode = item.node;
                    if (!(itemNode == null) && !(itemNode.item == null))
                    {
                        item.Destroy(false, true);
                        if (!item.Movable())
                        {
                            continue;
                        }
                        Vector3 push = item.transform.position - base.transform.position;
                        push = push.normalized;
                        float strength = Board.bombPower / Mathf.Sqrt(Vector3.Distance(item.transform.position, base.transform.position));
                        push *= strength;
                        Transform child = item.transform.GetChild(0);
                        child.transform.localPosition = Vector3.zero;
                        DOTween.Kill(child);
                        item.transform.GetChild(0).transform.DOPunchPosition(push, Board.bombPunch.duration, Board.bombPunch.vibrato).onComplete = delegate
                        {
                            child.transform.localPosition = Vector3.zero;
                        };
                        item.transform.GetChild(0).transform.DOPunchScale(push * 0.1f, Board.bombPunch.duration, Board.bombPunch.vibrato).onComplete = delegate
                        {
                            child.transform.localScale = Vector3.one;
                        };
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }
        yield return Yielders.GetWaitForSeconds(0.1f);
        Board.inBreakerEffect = false;
        Board.FindMatches();
    }

    /// <summary>
    /// Fires a line breaker swapped with a movable non-special piece. Effects are derived from each
    /// side's type, and the breaker fires only when the other side has no effect and is not a bomb,
    /// line breaker or rainbow. Example: a row breaker with Cookie2 gives Row versus None, so the
    /// breaker is destroyed and RowDestroy runs.
    /// </summary>
    private void ColRomBreakerDestroy(Item item, Item otherItem)
    {
        if (item != null && otherItem != null && ((item.Movable() && otherItem.IsColOrRowBreaker()) || (item.IsColOrRowBreaker() && otherItem.Movable())) && (!item.IsColOrRowBreaker() || !otherItem.IsColOrRowBreaker()))
        {
            item.effect = ((!IsRomBreaker(item.type)) ? (IsColumnBreaker(item.type) ? BreakerEffect.Column : BreakerEffect.None) : BreakerEffect.Row);
            otherItem.effect = ((!IsRomBreaker(otherItem.type)) ? (IsColumnBreaker(otherItem.type) ? BreakerEffect.Column : BreakerEffect.None) : BreakerEffect.Row);
            if (item.effect != BreakerEffect.None && otherItem.effect == BreakerEffect.None && !otherItem.IsBombBreaker() && !otherItem.IsColOrRowBreaker() && !otherItem.IsRainbowBreaker())
            {
                item.Destroy(false, false);
            }
            else if (otherItem.effect != BreakerEffect.None && item.effect == BreakerEffect.None && !item.IsBombBreaker() && !item.IsColOrRowBreaker() && !item.IsRainbowBreaker())
            {
                otherItem.Destroy(false, false);
            }
        }
    }

    /// <summary>
    /// Collects every cookie and timebomb of the given colour into the board's sameColorList. When
    /// itemToChange is a breaker, the cookies are first turned into that breaker type. The
    /// footcloth flag comes from itemToChange's cell.
    /// </summary>
    public void DestroyItemSameColor(int color, Item itemToChange = null)
    {
        bool hasFootcloth = false;
        if (itemToChange != null && itemToChange.node.footcloth != null)
        {
            hasFootcloth = true;
        }
        List<Item> listItem = node.board.GetListItem();
        foreach (Item item in listItem)
        {
            if (item != null && (item.IsCookie() || item.IsTimebomb()) && item.color == color)
            {
                if (itemToChange != null && itemToChange.IsBreaker() && !item.IsTimebomb())
                {
                    item.ChangeType(itemToChange.type);
                }
                node.board.sameColorList.Add(item);
            }
        }
        node.board.DestroySameColorList(hasFootcloth);
    }

    /// <summary>
    /// Three row blasts through rows i-1, i and i+1, each starting at column j.
    /// </summary>
    private void BigRowDestroy()
    {
        RowDestroy(node.i - 1, node.j);
        RowDestroy(node.i, node.j);
        RowDestroy(node.i + 1, node.j);
    }

    /// <summary>
    /// Three column blasts through columns j-1, j and j+1, each starting at row i.
    /// </summary>
    private void BigColumDestroy()
    {
        ColumnDestroy(node.j - 1, node.i);
        ColumnDestroy(node.j, node.i);
        ColumnDestroy(node.j + 1, node.i);
    }

    /// <summary>
    /// Rows fire first and columns 0.5 seconds later. The board's FlyingItem counter is held up
    /// until 0.2 seconds after that, then the board searches for matches.
    /// </summary>
    public IEnumerator BigCrossDestroy()
    {
        Board.FlyingItem++;
        BigRowDestroy();
        yield return Yielders.GetWaitForSeconds(0.5f);
        BigColumDestroy();
        yield return Yielders.GetWaitForSeconds(0.2f);
        Board.FlyingItem--;
        Board.FindMatches();
    }

    public void DropDown()
    {
    }

    /// <summary>
    /// Starts a fall from rest with the same targeting as UpdateDrop. It attaches to the next node
    /// at once, marks the item as dropping and registers it. An item already dropping is ignored.
    /// </summary>
    public void FillDown()
    {
        if (m_Animator != null)
        {
            m_Animator.CrossFade("Idle", 0f);
        }
        if (dropping)
        {
            return;
        }
        Node nextNodeContainer = GetNextNodeContainer();
        if (nextNodeContainer != null)
        {
            if (Board.multiFromTo)
            {
                if (Board.dictMultipleNodeFromTo.ContainsKey(node) && Board.dictMultipleNodeFromTo[node].Find((Node a) => a == nextNodeContainer) != null)
                {
                    SetTargetPosition(node.transform.position - new Vector3(0f, Board.nodeSize, 0f));
                    exitTheFromNode = true;
                }
                else
                {
                    SetTargetPosition(nextNodeContainer.transform.position);
                }
            }
            else if (Board.fromToNodeDict.ContainsValue(nextNodeContainer) && Board.fromToNodeDict.ContainsKey(node))
            {
                SetTargetPosition(node.transform.position - new Vector3(0f, Board.nodeSize, 0f));
                exitTheFromNode = true;
            }
            else
            {
                SetTargetPosition(nextNodeContainer.transform.position);
            }
            AttachTo(nextNodeContainer);
            dropping = true;
            if (!node.board.DroppingItemList.Contains(this))
            {
                node.board.DroppingItemList.Add(this);
            }
        }
    }

    public void OnStartDrop()
    {
    }

    /// <summary>
    /// Prepares a path-based drop. The path is extended upward a node at a time until its first
    /// point is within 0.1 of the item's height: an item 2.5 above the first point with node size 1
    /// gets points at +1, +2 and +3. A single-point path only registers the item if it sits more
    /// than 0.1 off its node.
    /// </summary>
    public void Drop()
    {
        if (dropping)
        {
            return;
        }
        dropping = true;
        if (dropPath.Count > 1)
        {
            if (!node.board.DroppingItemList.Contains(this))
            {
                node.board.DroppingItemList.Add(this);
            }
            int diagonalSteps = 0;
            int straightSteps = 0;
            for (int i = 0; i < dropPath.Count - 1; i++)
            {
                if (dropPath[i].x != dropPath[i + 1].x)
                {
                    diagonalSteps++;
                }
                else
                {
                    straightSteps++;
                }
            }
            for (float heightAbove = base.transform.position.y - dropPath[0].y; heightAbove > 0.1f; heightAbove -= node.board.NodeSize())
            {
                dropPath.Insert(0, dropPath[0] + new Vector3(0f, node.board.NodeSize(), 0f));
            }
        }
        else
        {
            Vector3 nodePosition = node.board.NodeLocalPosition(node.i, node.j);
            if (Mathf.Abs(base.transform.position.x - nodePosition.x) > 0.1f || Mathf.Abs(base.transform.position.y - nodePosition.y) > 0.1f)
            {
                if (!node.board.DroppingItemList.Contains(this))
                {
                    node.board.DroppingItemList.Add(this);
                }
            }
            else
            {
                dropping = false;
            }
        }
    }

    public bool IsCake()
    {
        return type == ItemType.Cake;
    }

    /// <summary>
    /// Clears the path and the dropping state, but only when the item was dropping.
    /// </summary>
    public void OnCompleteDrop()
    {
        if (dropping)
        {
            dropPath.Clear();
            if (node.board.DroppingItemList.Contains(this))
            {
                node.board.DroppingItemList.Remove(this);
            }
            dropping = false;
            spawnPoint = Vector3.zero;
        }
    }

    public bool IsFireflyBox()
    {
        return type == ItemType.FireflyBox;
    }

    /// <summary>
    /// The rainbow changes its Spine object's layer; other types change goSprite's, which must
    /// already exist.
    /// </summary>
    public void SetChildSpriteLayer(string layer)
    {
        if (type == ItemType.CookieRainbow)
        {
            goSpineSprite.layer = LayerMask.NameToLayer(layer);
        }
        else
        {
            goSprite.layer = LayerMask.NameToLayer(layer);
        }
    }

    public void SetChildSpriteSortingOrder(int order)
    {
        if (type == ItemType.CookieRainbow)
        {
            goSpineSprite.GetComponent<MeshRenderer>().sortingOrder = order;
        }
        else
        {
            goSprite.GetComponent<SpriteRenderer>().sortingOrder = order;
        }
    }

    /// <summary>
    /// Spawns a one-shot animation scaled 2.2, on the FX layer, playing the clip for this colour
    /// (colour 1 plays movieAnimf0). It is freed after 0.65 seconds.
    /// </summary>
    public void PlayDestroyAnim()
    {
        GameObject anim = UnityEngine.Object.Instantiate((GameObject)ResMgr.GetInstance().LoadAssetSync("Prefabs/Anim/movieAnim", null));
        anim.transform.localScale = Vector3.one * 2.2f;
        anim.layer = LayerMask.NameToLayer("FX");
        anim.transform.position = base.transform.position;
        Animator animator = anim.GetComponent<Animator>();
        animator.speed = 1.15f;
        animator.Play("movieAnimf" + (color - 1));
        UnityEngine.Object.Destroy(anim, 0.65f);
    }

    /// <summary>
    /// Begins destruction, subject to a chain of guards: during bonus time an item in the effect
    /// dictionary is skipped, non-destroyable items need forced, and an item already destroying is
    /// skipped. A lock, oil or movable oil absorbs the hit and returns with destroying still set.
    /// Otherwise the item shrinks to zero, with OnStartDestroy and OnCompleteDestroy at either end.
    /// </summary>
    public void Destroy(bool forced = false, bool destroyNeighbour = true)
    {
        // Recorded before the guards, so even an ignored call updates it.
        dontDestroyNeighbor = !destroyNeighbour;
        if (node.board.state == GameState.BonusTime && Board.dictEffectItem.ContainsKey(this))
        {
            return;
        }
        if (!Destroyable() && !forced)
        {
            return;
        }
        if (destroying)
        {
            return;
        }
        destroying = true;
        if (node != null)
        {
            if (node.lockScript != null)
            {
                node.LockExplode();
                return;
            }
            if (node.oil != null)
            {
                node.OilExplode();
                return;
            }
            // Only the movable oil path clears destroying again, 0.25 seconds later via Invoke.
            if (movableOil != null)
            {
                MovableOilExplode();
                return;
            }
        }
        if (IsFruit() && !IsBreaker())
        {
            ParticleManager.Instance.SpawnParticle("Effects/Common/effect_xiaochu_f" + (color - 1), base.transform.position, null, -2f);
        }
        if (IsCollectable())
        {
            node.Blur();
        }
        // Registered while shrinking; OnCompleteDestroy removes it again.
        node.board.listDestroyingItem.Add(this);
        base.gameObject.transform.DOScale(Vector3.zero, destroyTime).SetEase(Ease.InOutQuart).OnStart(OnStartDestroy)
            .OnComplete(OnCompleteDestroy);
    }

    /// <summary>
    /// Runs when the shrink starts. It damages neighbours unless told not to, fires the blast
    /// chosen by effect first and then by the item's own breaker type, and rebuilds layered
    /// obstacles one layer down in the same node while this object is still shrinking.
    /// </summary>
    public void OnStartDestroy()
    {
        if (IsColOrRowBreaker())
        {
            AudioManager.Instance.PlaySound("Sound/sound_tool_line");
        }
        else if (IsBombBreaker())
        {
            AudioManager.Instance.PlaySound("Sound/sound_tool_bomb1");
        }
        if (node != null)
        {
            node.JellyExplode();
        }
        if (!dontDestroyNeighbor)
        {
            node.board.DestoryNeighborItems(this);
        }
        node.board.DestroyNeighborOilChocolate(this);
        Board.HitNeighborItems(this);
        // An effect set by a combo takes priority over the item's own breaker kind.
        if (effect == BreakerEffect.Column)
        {
            ColumnDestroy(node.j, node.i);
        }
        else if (effect == BreakerEffect.Row)
        {
            RowDestroy(node.i, node.j);
        }
        else if (effect == BreakerEffect.Cross)
        {
            CrossDestroy();
        }
        else if (effect == BreakerEffect.BigColumn)
        {
            BigColumDestroy();
        }
        else if (effect == BreakerEffect.BigRow)
        {
            BigRowDestroy();
        }
        else if (effect == BreakerEffect.BigCross)
        {
            Board.BigCrossDestroy(this);
        }
        else if (IsColumnBreaker(type))
        {
            ColumnDestroy(node.j, node.i);
        }
        else if (IsRomBreaker(type))
        {
            RowDestroy(node.i, node.j);
        }
        else if (IsBombBreaker(type))
        {
            BombDestory();
        }
        else if (this.IsButterfly())
        {
            ButterflyDestroy();
        }
        else if (IsFruit())
        {
            AudioManager.Instance.PlaySound("Sound/sound_combo" + 0);
        }
        if (IsStone())
        {
            AudioManager.Instance.PlaySound("Sound/sound_clear_stone");
        }
        // Each stone layer from 2 to 5 regrows one layer lower. The last layer empties the node
        // and may reveal a hidden item through SetNextByHide.
        if (type == ItemType.Stone2Layer)
        {
            GameObject fx = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Effects/Common/effect_xiaochu_stone" + 2)) as GameObject;
            fx.transform.position = base.transform.position;
            fx.layer = LayerMask.NameToLayer("FX");
            UnityEngine.Object.Destroy(fx, 3f);
            node.GenerateItem(ItemType.Stone1Layer);
        }
        else if (type == ItemType.Stone3Layer)
        {
            GameObject fx = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Effects/Common/effect_xiaochu_stone" + 3)) as GameObject;
            fx.transform.position = base.transform.position;
            fx.layer = LayerMask.NameToLayer("FX");
            UnityEngine.Object.Destroy(fx, 3f);
            node.GenerateItem(ItemType.Stone2Layer);
        }
        else if (type == ItemType.Stone4Layer)
        {
            GameObject fx = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Effects/Common/effect_xiaochu_stone" + 4)) as GameObject;
            fx.transform.position = base.transform.position;
            fx.layer = LayerMask.NameToLayer("FX");
            UnityEngine.Object.Destroy(fx, 3f);
            node.GenerateItem(ItemType.Stone3Layer);
        }
        else if (type == ItemType.Stone5Layer)
        {
            GameObject fx = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Effects/Common/effect_xiaochu_stone" + 5)) as GameObject;
            fx.transform.position = base.transform.position;
            fx.layer = LayerMask.NameToLayer("FX");
            UnityEngine.Object.Destroy(fx, 3f);
            node.GenerateItem(ItemType.Stone4Layer);
        }
        else if (type == ItemType.Stone1Layer)
        {
            ParticleManager.Instance.SpawnParticle("Effects/Common/effect_xiaochu_stone1", base.transform.position, null, -2f);
            node.item = null;
            SetNextByHide();
        }
        else if (type == ItemType.StoneOil)
        {
            GameObject fx = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Effects/Common/effect_xiaochu_stone_oil")) as GameObject;
            fx.transform.position = base.transform.position;
            fx.layer = LayerMask.NameToLayer("FX");
            UnityEngine.Object.Destroy(fx, 3f);
            node.item = null;
        }
        // The layer count is the final digit of the enum name. MoveStaticStone3 becomes
        // MoveStaticStone2, and layer 1 empties the cell.
        if (IsMoveStaticStone(type))
        {
            string name = Enum.GetName(typeof(ItemType), type);
            int layers = int.Parse(name[name.Length - 1].ToString());
            if (layers > 1)
            {
                layers--;
                node.GenerateItem((ItemType)Enum.Parse(typeof(ItemType), "MoveStaticStone" + layers));
            }
            else
            {
                node.item = null;
            }
        }
        if (IsCoconut())
        {
            AudioManager.Instance.PlaySound("Sound/sound_clear_move_stone");
        }
        // Coconuts lose one layer per hit, the same way stones do.
        if (type == ItemType.Coconut2Layer)
        {
            GameObject fx = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Effects/Common/effect_xiaochu_move_stone" + 2)) as GameObject;
            fx.transform.position = base.transform.position;
            fx.layer = LayerMask.NameToLayer("FX");
            UnityEngine.Object.Destroy(fx, 3f);
            node.GenerateItem(ItemType.Coconut1Layer);
        }
        else if (type == ItemType.Coconut3Layer)
        {
            GameObject fx = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Effects/Common/effect_xiaochu_move_stone" + 2)) as GameObject;
            fx.transform.position = base.transform.position;
            fx.layer = LayerMask.NameToLayer("FX");
            UnityEngine.Object.Destroy(fx, 3f);
            node.GenerateItem(ItemType.Coconut2Layer);
        }
        else if (type == ItemType.Coconut4Layer)
        {
            GameObject fx = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Effects/Common/effect_xiaochu_move_stone" + 2)) as GameObject;
            fx.transform.position = base.transform.position;
            fx.layer = LayerMask.NameToLayer("FX");
            UnityEngine.Object.Destroy(fx, 3f);
            node.GenerateItem(ItemType.Coconut3Layer);
        }
        else if (type == ItemType.Coconut5Layer)
        {
            GameObject fx = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Effects/Common/effect_xiaochu_move_stone" + 2)) as GameObject;
            fx.transform.position = base.transform.position;
            fx.layer = LayerMask.NameToLayer("FX");
            UnityEngine.Object.Destroy(fx, 3f);
            node.GenerateItem(ItemType.Coconut4Layer);
        }
        else if (type == ItemType.Coconut1Layer)
        {
            GameObject fx = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Effects/Common/effect_xiaochu_move_stone" + 1)) as GameObject;
            fx.transform.position = base.transform.position;
            fx.layer = LayerMask.NameToLayer("FX");
            UnityEngine.Object.Destroy(fx, 3f);
            node.item = null;
        }
        if (type == ItemType.Chocolate)
        {
            GameObject fx = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Effects/Common/effect_xiaochu_chocolate")) as GameObject;
            fx.transform.position = base.transform.position;
            fx.layer = LayerMask.NameToLayer("FX");
            UnityEngine.Object.Destroy(fx, 3f);
            // Chocolate with layerNumber 2 is rebuilt with one layer; otherwise the cell empties
            // and may reveal a hidden item.
            if (layerNumber == 2)
            {
                layerNumber = 1;
                AudioManager.Instance.PlaySound("Sound/sound_clear_chocolate2");
                node.InstantiateItem(ItemType.Chocolate, color, layerNumber);
            }
            else
            {
                AudioManager.Instance.PlaySound("Sound/sound_clear_chocolate");
                node.item = null;
                SetNextByHide();
            }
        }
        // An egg hatches into next, or into a random cookie when next is None. The new item pops
        // in.
        if (IsEgg())
        {
            AudioManager.Instance.PlaySound("Sound/sound_clear_egg");
            ParticleManager.Instance.SpawnParticle("Effects/Common/effect_egg_f" + (color - 1), base.transform.position, null, -1f);
            if (next != ItemType.None)
            {
                node.GenerateItem(next);
            }
            else
            {
                node.GenerateItemRandomByList(Configure.cookieTypeList);
            }
            node.item.showSpawnAnim = true;
        }
        if (IsCake())
        {
            GameObject fx = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("FX/FXExplosionCake" + layerNumber)) as GameObject;
            fx.transform.position = base.transform.position;
            fx.layer = LayerMask.NameToLayer("FX");
            UnityEngine.Object.Destroy(fx, 3f);
            // Each hit rebuilds the cake one layer lower at the node's position. When it reaches
            // one layer, Board.DestroyCake runs.
            if (layerNumber > 1)
            {
                layerNumber--;
                node.InstantiateItem(ItemType.Cake, color, layerNumber);
                node.item.transform.position = node.cacheTransform.position;
                if (layerNumber == 1)
                {
                    Board.DestroyCake(this);
                }
            }
            else
            {
                node.item = null;
            }
        }
        if (IsHardStone())
        {
            GameObject fx = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("FX/FXExplosionHardStone" + layerNumber)) as GameObject;
            fx.transform.position = base.transform.position;
            fx.layer = LayerMask.NameToLayer("FX");
            UnityEngine.Object.Destroy(fx, 3f);
            if (layerNumber > 1)
            {
                layerNumber--;
                node.InstantiateItem(ItemType.HardStone, color, layerNumber);
                node.item.transform.position = node.cacheTransform.position;
            }
            else
            {
                layerNumber--;
                node.item = null;
            }
        }
    }

    /// <summary>
    /// Reveals a level-configured item hidden under this cell. The entry is cleared after use so it
    /// appears only once, and useHideConfig keeps OnCompleteDestroy from wiping it.
    /// </summary>
    private void SetNextByHide()
    {
        ItemType itemType = LevelLoader.Instance.hideConfigItemLayerData[node.OrderOnBoard()];
        if (itemType != ItemType.None)
        {
            useHideConfig = true;
            node.GenerateItem(itemType);
            node.item.showSpawnAnim = true;
            LevelLoader.Instance.hideConfigItemLayerData[node.OrderOnBoard()] = ItemType.None;
        }
    }

    /// <summary>
    /// Runs when the shrink ends. A set next type (eggs excepted) is generated with the bomb flags
    /// copied over and its Spine "create" clip played. Otherwise the node is cleared, unless a
    /// layered type already refilled it. The item is then collected once, and if still destroying
    /// it leaves the board lists and the GameObject is destroyed.
    /// </summary>
    public void OnCompleteDestroy()
    {
        if (next != ItemType.None && !IsEgg())
        {
            node.GenerateItem(next);
            Item item = node.item;
            item.isSecondBomb = isSecondBomb;
            item.bombRange = bombRange;
            // The Spine clip can sit on the new item's root or on a child, so both are tried.
            if (item.GetComponent<SkeletonAnimation>() != null)
            {
                item.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "create", false);
                item.GetComponent<SkeletonAnimation>().AnimationState.AddAnimation(0, "normal", true, 0.3f);
            }
            else if (item.GetComponentInChildren<SkeletonAnimation>() != null)
            {
                item.GetComponentInChildren<SkeletonAnimation>().AnimationState.SetAnimation(0, "create", false);
                item.GetComponentInChildren<SkeletonAnimation>().AnimationState.AddAnimation(0, "normal", true, 0.3f);
            }
        }
        else if (!IsStone() && !IsCoconut() && !IsEgg() && !IsChocolate() && !IsCake() && !IsHardStone() && !IsMoveStaticStone(type) && !useHideConfig)
        {
            node.item = null;
        }
        // Firefly boxes are collected per hit in OnHit instead.
        if (!collected && !IsFireflyBox())
        {
            Board.CollectItem(this);
            collected = true;
        }
        // If ResetDestroying ran first, the object is kept alive.
        if (destroying)
        {
            if (goSpineSprite != null)
            {
                goSpineSprite.GetComponent<SpinePoolObject>().Recircle();
            }
            node.board.listDestroyingItem.Remove(this);
            if (node.board.DroppingItemList.Contains(this))
            {
                node.board.DroppingItemList.Remove(this);
            }
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }

    /// <summary>
    /// Removes the item immediately, together with any oil or lock on its node, with no tween,
    /// collection or neighbour damage.
    /// </summary>
    public void TimebombBomb()
    {
        ParticleManager.Instance.SpawnParticle("Effects/Common/effect_shijianboom", base.transform.position, null, -1f);
        if (node != null)
        {
            if (node.oil != null)
            {
                UnityEngine.Object.Destroy(node.oil.gameObject);
                node.oil = null;
            }
            if (node.lockScript != null)
            {
                UnityEngine.Object.Destroy(node.lockScript.gameObject);
                node.lockScript = null;
            }
        }
        node.item = null;
        UnityEngine.Object.Destroy(base.gameObject);
    }

    /// <summary>
    /// Destroys by flying into combinePos. Eggs and butterflies use Destroy instead. OnHit runs
    /// even for undestroyable pieces, and overlays absorb the hit as in Destroy. The move lasts
    /// destroyTime + 0.1, or destroyTime - 0.1 when next is set: 0.45 or 0.25 seconds with the
    /// default 0.35.
    /// </summary>
    public void DestroyByCombine(Vector3 combinePos, bool forced = false)
    {
        if (IsEgg() || this.IsButterfly())
        {
            Destroy(false, true);
            return;
        }
        if (destroying)
        {
            return;
        }
        destroying = true;
        float timeOffset = 0.1f;
        if (next != ItemType.None)
        {
            timeOffset = -0.1f;
            DOTween.Sequence().AppendInterval(destroyTime + timeOffset).OnComplete(delegate
            {
            });
            ParticleManager.Instance.SpawnParticle("Effects/Common/effect_collect", base.transform.position, null, -1f);
        }
        OnHit();
        if (!Destroyable() && !forced)
        {
            return;
        }
        if (node != null)
        {
            if (node.lockScript != null)
            {
                AudioManager.Instance.PlaySound("Sound/sound_clear_lock");
                node.LockExplode();
                return;
            }
            if (node.oil != null)
            {
                node.OilExplode();
                return;
            }
            if (movableOil != null)
            {
                MovableOilExplode();
                return;
            }
        }
        node.board.listDestroyingItem.Add(this);
        node.Blur();
        // The visual child shrinks to 0.1 over destroyTime, with running tweens on it killed
        // first.
        if (Mathf.Abs((combinePos - base.transform.position).x) > 0.2f)
        {
            if (base.transform.childCount > 0)
            {
                DOTween.Kill(base.transform.GetChild(0));
                base.transform.GetChild(0).DOScale(new Vector3(0.1f, 0.1f, 0.1f), destroyTime);
            }
        }
        else if (Mathf.Abs((combinePos - base.transform.position).y) > 0.2f)
        {
            if (base.transform.childCount > 0)
            {
                DOTween.Kill(base.transform.GetChild(0));
                base.transform.GetChild(0).DOScale(new Vector3(0.1f, 0.1f, 0.1f), destroyTime);
            }
        }
        else if (base.transform.childCount > 0)
        {
            DOTween.Kill(base.transform.GetChild(0));
            base.transform.GetChild(0).DOScale(new Vector3(0.1f, 0.1f, 0.1f), destroyTime);
        }
        // Collected at the start of the move rather than the end.
        if (!collected)
        {
            Board.CollectItem(this);
            collected = true;
        }
        base.transform.DOMove(combinePos, destroyTime + timeOffset).SetEase(Ease.OutQuint).OnStart(delegate
        {
            OnStartDestroy();
        })
            .OnComplete(delegate
            {
                OnCompleteDestroy();
                showSpawnAnim = true;
            });
    }

    public bool IsFruit()
    {
        return IsCookie() || IsBombBreaker() || IsColOrRowBreaker();
    }

    /// <summary>
    /// Peels one oil layer. Layer 1 removes the overlay; otherwise the count drops and the sprite
    /// switches, so layer 3 loads "moveoil2". destroying is cleared 0.25 seconds later so the item
    /// can be hit again.
    /// </summary>
    private void MovableOilExplode()
    {
        GameObject fx = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Effects/Common/effect_xiaochu_move_oil")) as GameObject;
        fx.transform.position = base.transform.position;
        fx.layer = LayerMask.NameToLayer("FX");
        UnityEngine.Object.Destroy(fx, 3f);
        if (movableOil.layerNumber == 1)
        {
            UnityEngine.Object.Destroy(movableOil.gameObject);
            movableOil = null;
        }
        else
        {
            movableOil.layerNumber--;
            GameObject layerPrefab = UnityEngine.Resources.Load("Prefabs/Items/moveoil" + movableOil.layerNumber) as GameObject;
            movableOil.GetComponent<SpriteRenderer>().sortingOrder = 9;
            movableOil.GetComponent<SpriteRenderer>().sprite = layerPrefab.GetComponent<SpriteRenderer>().sprite;
        }
        Invoke("ResetDestroying", 0.25f);
    }

    public bool IsHardStone()
    {
        return type == ItemType.HardStone;
    }

    /// <summary>
    /// Raises the board's FlyingItem counter and hands the butterfly to the board.
    /// </summary>
    private void ButterflyDestroy()
    {
        Board.FlyingItem++;
        Board.DestroyButterfly(this);
    }

    /// <summary>
    /// Fires a column blast and a row blast from this node.
    /// </summary>
    private void CrossDestroy()
    {
        ColumnDestroy(node.j, node.i);
        RowDestroy(node.i, node.j);
    }

    /// <summary>
    /// The coroutine runs on Board, so it keeps going after this item's GameObject is destroyed at
    /// the end of its shrink.
    /// </summary>
    public void ColumnDestroy(int column = -1, int row = -1)
    {
        ParticleManager.Instance.SpawnParticle("Effects/Common/effect_shuxiao_jianhua1", base.transform.position, null, -2f);
        Board.StartCoroutine(ColumnDestroyCoroutine(column, row));
    }

    /// <summary>
    /// Clears the column outward from (row, column), one step above and one below per shotTime, so
    /// the beam visibly travels. Offsets run from 1 to Board.Row minus 1.
    /// </summary>
    public IEnumerator ColumnDestroyCoroutine(int column = -1, int row = -1)
    {
        // Total time before the board's match search is about breakerDestroyBeforeTime + (Row - 1)
        // × shotTime + bombDestroyAfterTime.
        yield return Yielders.GetWaitForSeconds(Board.breakerDestroyBeforeTime);
        if (column == -1)
        {
            FootclothSpreadByColumn(node.i, node.j);
        }
        else
        {
            FootclothSpreadByColumn(node.i, column);
        }
        Node tempNode = null;
        tempNode = Board.GetNode(row, column);
        if (tempNode != null)
        {
            tempNode.Blur();
        }
        // Offsets up to Row minus 1 reach the whole column from any starting row. Null nodes
        // beyond the edges are skipped; from row 4 on a 9-row board, rows 3 down to 0 and 5 up to
        // 8 are reached.
        int offset = 1;
        while (offset < Board.Row)
        {
            tempNode = Board.GetNode(row - offset, column);
            if (tempNode != null && tempNode.item != null)
            {
                // In bonus time, breakers in the beam are left alone, and other pieces are
                // destroyed with neighbour damage.
                if (Board.state == GameState.BonusTime)
                {
                    if (!tempNode.item.IsBreaker())
                    {
                        tempNode.item.Destroy(false, true);
                        tempNode.item.OnHit();
                    }
                }
                else
                {
                    // A covered cell gets a full Destroy, so its overlay peels. Uncovered pieces
                    // are destroyed without neighbour damage, and bombs are armed to go off later.
                    if (tempNode.oil != null || tempNode.item.movableOil != null)
                    {
                        tempNode.item.Destroy(false, true);
                    }
                    else
                    {
                        if (tempNode.item.IsBombBreaker())
                        {
                            tempNode.item.SetToSecondBomb();
                        }
                        tempNode.item.Destroy(false, false);
                    }
                    tempNode.item.OnHit();
                }
            }
            else if (tempNode != null)
            {
                // An empty cell still gets its jelly hit.
                tempNode.JellyExplode();
            }
            if (tempNode != null)
            {
                tempNode.Blur();
            }
            // Same handling for the cell on the other side.
            tempNode = Board.GetNode(row + offset, column);
            if (tempNode != null && tempNode.item != null)
            {
                if (Board.state == GameState.BonusTime)
                {
                    if (!tempNode.item.IsBreaker())
                    {
                        tempNode.item.Destroy(false, true);
                        tempNode.item.OnHit();
                    }
                }
                else
                {
                    if (tempNode.oil != null || tempNode.item.movableOil != null)
                    {
                        tempNode.item.Destroy(false, true);
                    }
                    else
                    {
                        if (tempNode.item.IsBombBreaker())
                        {
                            tempNode.item.SetToSecondBomb();
                        }
                        tempNode.item.Destroy(false, false);
                    }
                    tempNode.item.OnHit();
                }
            }
            else if (tempNode != null)
            {
                tempNode.JellyExplode();
            }
            if (tempNode != null)
            {
                tempNode.Blur();
            }
            yield return Yielders.GetWaitForSeconds(Board.shotTime);
            offset++;
        }
        yield return Yielders.GetWaitForSeconds(Board.bombDestroyAfterTime);
        Board.FindMatches();
    }

    /// <summary>
    /// Row version of ColumnDestroy, also run on Board.
    /// </summary>
    public void RowDestroy(int row = -1, int column = -1)
    {
        ParticleManager.Instance.SpawnParticle("Effects/Common/effect_hengxiao_jianhua1", base.transform.position, null, -2f);
        Board.StartCoroutine(RowDestroyCoroutine(row, column));
    }

    /// <summary>
    /// Clears the row outward from (row, column), one cell on each side per shotTime, with the same
    /// bonus-time and overlay rules as the column beam.
    /// </summary>
    public IEnumerator RowDestroyCoroutine(int row = -1, int column = -1)
    {
        yield return Yielders.GetWaitForSeconds(Board.breakerDestroyBeforeTime);
        if (row == -1)
        {
            FootclothSpreadByRow(node.i, node.j);
        }
        else
        {
            FootclothSpreadByRow(row, node.j);
        }
        Node tempNode = null;
        tempNode = Board.GetNode(row, column);
        if (tempNode != null)
        {
            tempNode.Blur();
        }
        int offset = 1;
        // Offsets up to Column minus 1 cover the whole row.
        while (offset < Board.Column)
        {
            tempNode = Board.GetNode(row, column - offset);
            if (tempNode != null && tempNode.item != null)
            {
                if (Board.state == GameState.BonusTime)
                {
                    if (!tempNode.item.IsBreaker())
                    {
                        tempNode.item.Destroy(false, true);
                        tempNode.item.OnHit();
                    }
                }
                else
                {
                    if (tempNode.oil != null || tempNode.item.movableOil != null)
                    {
                        tempNode.item.Destroy(false, true);
                    }
                    else
                    {
                        if (tempNode.item.IsBombBreaker())
                        {
                            tempNode.item.SetToSecondBomb();
                        }
                        tempNode.item.Destroy(false, false);
                    }
                    tempNode.item.OnHit();
                }
            }
            else if (tempNode != null)
            {
                tempNode.JellyExplode();
            }
            if (tempNode != null)
            {
                tempNode.Blur();
            }
            tempNode = Board.GetNode(row, column + offset);
            if (tempNode != null && tempNode.item != null)
            {
                if (Board.state == GameState.BonusTime)
                {
                    if (!tempNode.item.IsBreaker())
                    {
                        tempNode.item.Destroy(false, true);
                        tempNode.item.OnHit();
                    }
                }
                else
                {
                    if (tempNode.oil != null || tempNode.item.movableOil != null)
                    {
                        tempNode.item.Destroy(false, true);
                    }
                    else
                    {
                        if (tempNode.item.IsBombBreaker())
                        {
                            tempNode.item.SetToSecondBomb();
                        }
                        tempNode.item.Destroy(false, false);
                    }
                    tempNode.item.OnHit();
                }
            }
            else if (tempNode != null)
            {
                tempNode.JellyExplode();
            }
            if (tempNode != null)
            {
                tempNode.Blur();
            }
            yield return Yielders.GetWaitForSeconds(Board.shotTime);
            offset++;
        }
        yield return Yielders.GetWaitForSeconds(Board.bombDestroyAfterTime);
        Board.FindMatches();
    }

    /// <summary>
    /// Scans left from column, and once a footcloth cell is found, spreads footcloth to every cell
    /// beyond it. A right-hand scan to the level width does the same. Example: starting at column 4
    /// with footcloth at 3, cells 2, 1 and 0 are spread.
    /// </summary>
    private void FootclothSpreadByRow(int row, int column)
    {
        int leftStart = -1;
        int rightStart = -1;
        for (int c = column; c >= 0; c--)
        {
            Node cell = Board.GetNode(row, c);
            if (leftStart != -1)
            {
                cell.FootclothSpread();
            }
            else if (cell != null && cell.footcloth != null)
            {
                leftStart = c;
            }
        }
        for (int i = column; i < LevelLoader.Instance.column; i++)
        {
            Node cell = Board.GetNode(row, i);
            if (rightStart != -1)
            {
                cell.FootclothSpread();
            }
            else if (cell != null && cell.footcloth != null)
            {
                rightStart = i;
            }
        }
    }

    /// <summary>
    /// Column version: the scan runs down to row 0 and up to the level's row count.
    /// </summary>
    private void FootclothSpreadByColumn(int row, int column)
    {
        int lowerStart = -1;
        int upperStart = -1;
        for (int r = row; r >= 0; r--)
        {
            Node cell = Board.GetNode(r, column);
            if (lowerStart != -1)
            {
                cell.FootclothSpread();
            }
            else if (cell != null && cell.footcloth != null)
            {
                lowerStart = r;
            }
        }
        for (int i = row; i < LevelLoader.Instance.row; i++)
        {
            Node cell = Board.GetNode(i, column);
            if (upperStart != -1)
            {
                cell.FootclothSpread();
            }
            else if (cell != null && cell.footcloth != null)
            {
                upperStart = i;
            }
        }
    }

    /// <summary>
    /// Spreads to the cells around this node plus the four cells two steps away, but only when the
    /// given cell has footcloth.
    /// </summary>
    private void FootclothSpreadByBomb(int row, int column)
    {
        List<Node> aroundNodes = Board.GetAroundNodes(node);
        if (Board.GetNode(node.i - 2, node.j) != null)
        {
            Node farNode = Board.GetNode(node.i - 2, node.j);
            if (farNode != null)
            {
                aroundNodes.Add(farNode);
            }
        }
        if (Board.GetNode(node.i, node.j + 2) != null)
        {
            Node farNode = Board.GetNode(node.i, node.j + 2);
            if (farNode != null)
            {
                aroundNodes.Add(farNode);
            }
        }
        if (Board.GetNode(node.i + 2, node.j) != null)
        {
            Node farNode = Board.GetNode(node.i + 2, node.j);
            if (farNode != null)
            {
                aroundNodes.Add(farNode);
            }
        }
        if (Board.GetNode(node.i, node.j - 2) != null)
        {
            Node farNode = Board.GetNode(node.i, node.j - 2);
            if (farNode != null)
            {
                aroundNodes.Add(farNode);
            }
        }
        if (Board.GetNode(row, column).footcloth != null)
        {
            foreach (Node item in aroundNodes)
            {
                item.FootclothSpread();
            }
        }
    }

    /// <summary>
    /// Spreads to the same diamond the bomb hits, if the given cell has footcloth.
    /// </summary>
    private void FootclothSpreadByBomb(int row, int column, int range)
    {
        List<Node> diamondNodes = Board.GetDiamondNodes(node, range);
        if (Board.GetNode(row, column).footcloth != null)
        {
            foreach (Node item in diamondNodes)
            {
                item.FootclothSpread();
            }
        }
    }

    public void BombDestory()
    {
        ParticleManager.Instance.SpawnParticle("Effects/Common/effect_bomb_explode_new", base.transform.position, null, -2f);
        Board.StartCoroutine(BombDestroyCoroutine());
    }

    /// <summary>
    /// Spawns an effect at the item, activates it, plays every particle system in it, and frees it
    /// after 5 seconds. Any exception logs the path and is rethrown.
    /// </summary>
    public void PlayEffect(string path)
    {
        try
        {
            GameObject fx = UnityEngine.Object.Instantiate((GameObject)ResMgr.GetInstance().LoadAssetSync(path, null));
            fx.gameObject.SetActive(true);
            fx.transform.position = base.transform.position;
            ParticleSystem[] particleSystems = fx.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem particleSystem in particleSystems)
            {
                particleSystem.Play();
            }
            UnityEngine.Object.Destroy(fx, 5f);
        }
        catch (Exception)
        {
            Debug.Log(path);
            throw;
        }
    }

    /// <summary>
    /// Hits every node in the diamond of radius bombRange with the same per-cell rules as the
    /// beams. Other bombs caught in the blast are armed, but this one is not, so it does not re-arm
    /// itself. The board searches for matches after the final wait.
    /// </summary>
    public IEnumerator BombDestroyCoroutine()
    {
        yield return Yielders.GetWaitForSeconds(Board.breakerDestroyBeforeTime);
        List<Node> targets = Board.GetDiamondNodes(node, bombRange);
        FootclothSpreadByBomb(node.i, node.j, bombRange);
        if (node != null)
        {
            node.Blur();
        }
        foreach (Node targetNode in targets)
        {
            Item item = targetNode.item;
            if (Board.state == GameState.BonusTime)
            {
                if (item != null && !item.IsBreaker())
                {
                    item.Destroy(false, true);
                    item.OnHit();
                }
                else
                {
                    targetNode.JellyExplode();
                }
            }
            else if (item != null)
            {
                if (targetNode.oil != null || item.movableOil != null)
                {
                    item.Destroy(false, true);
                }
                else
                {
                    if (item.IsBombBreaker() && item != this)
                    {
                        item.SetToSecondBomb();
                    }
                    item.Destroy(false, false);
                }
                item.OnHit();
            }
            else
            {
                targetNode.JellyExplode();
            }
            if (targetNode != null)
            {
                targetNode.Blur();
            }
        }
        yield return Yielders.GetWaitForSeconds(Board.bombDestroyAfterTime);
        Board.FindMatches();
    }

    /// <summary>
    /// Restores the original cells, snaps to the node, clears swap state, and unlocks board swaps.
    /// </summary>
    public void OnCompleteSwapBack()
    {
        SwapItemBack();
        base.transform.localPosition = Vector3.zero;
        Reset();
        node.board.swapLock = false;
    }

    /// <summary>
    /// Polls every 0.1 seconds until no items are being destroyed, then asks the board to produce
    /// from this factory.
    /// </summary>
    public IEnumerator StartFactoryProduce()
    {
        inProducing = true;
        while (Board.DestroyingItem > 0)
        {
            yield return Yielders.GetWaitForSeconds(0.1f);
        }
        Board.FactoryProduce(this);
    }

    /// <summary>
    /// A factory counts hits through the last digit of its sprite name, at most one counted hit per
    /// 0.2 seconds. At 1 it starts production and goes back to 3; otherwise it drops by one and
    /// loads "Sprites/basket{color-1}_{count}". A firefly box is collected per layer and
    /// force-destroyed at zero, since Destroyable refuses it.
    /// </summary>
    public void OnHit()
    {
        if (type == ItemType.Factory)
        {
            if (!inProducing && !(hitTimer > UnityEngine.Time.time))
            {
                hitTimer = UnityEngine.Time.time + 0.2f;
                Transform child = base.transform.GetChild(0);
                UnityEngine.SpriteRenderer spriteRenderer = child.GetComponent<UnityEngine.SpriteRenderer>();
                int count = int.Parse(spriteRenderer.sprite.name[spriteRenderer.sprite.name.Length - 1].ToString());
                if (count == 1)
                {
                    Board.FlyingItem++;
                    StartCoroutine(StartFactoryProduce());
                    count = 3;
                }
                else
                {
                    count--;
                }
                Sprite sprite = Resources.Load<GameObject>("Sprites/basket" + (color - 1) + "_" + count).GetComponent<SpriteRenderer>().sprite;
                spriteRenderer.sprite = sprite;
            }
        }
        else if (IsFireflyBox() && layerNumber >= 1)
        {
            layerNumber--;
            AudioManager.Instance.PlaySound("Sound/sound_item_firefly");
            Board.CollectItem(this);
            if (layerNumber <= 0)
            {
                Destroy(true);
            }
        }
    }

    /// <summary>
    /// Ends a drag or swap on both items and forgets the partner.
    /// </summary>
    public void Reset()
    {
        swapping = false;
        if (swapItem != null)
        {
            swapItem.swapping = false;
        }
        drag = false;
        swapDirection = Vector3.zero;
        swapItem = null;
        neighborNode = null;
    }

    /// <summary>
    /// Converts the mouse position to world space through the main camera.
    /// </summary>
    public Vector3 GetMousePosition()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    /// <summary>
    /// Matches any type whose enum name contains "MoveStaticStone".
    /// </summary>
    public static bool IsMoveStaticStone(ItemType t)
    {
        string name = Enum.GetName(typeof(ItemType), t);
        if (name.Contains("MoveStaticStone"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Obstacles, rainbows, cats, monsters, factories, cakes and firefly boxes never join a match,
    /// and neither does an armed bomb.
    /// </summary>
    public bool Matchable()
    {
        if (type == ItemType.CookieRainbow || type == ItemType.Chocolate || type == ItemType.Chocolate1Layer || type == ItemType.Chocolate2Layer || type == ItemType.Chocolate3Layer || type == ItemType.Chocolate4Layer || type == ItemType.Chocolate5Layer || type == ItemType.Chocolate6Layer || type == ItemType.Stone1Layer || type == ItemType.Stone2Layer || type == ItemType.Stone3Layer || type == ItemType.Stone4Layer || type == ItemType.Stone5Layer || type == ItemType.MoveStaticStone1 || type == ItemType.MoveStaticStone2 || type == ItemType.MoveStaticStone3 || type == ItemType.MoveStaticStone4 || type == ItemType.MoveStaticStone5 || type == ItemType.StoneOil || type == ItemType.HardStone || type == ItemType.Coconut1Layer || type == ItemType.Coconut2Layer || type == ItemType.Coconut3Layer || type == ItemType.Coconut4Layer || type == ItemType.Coconut5Layer || type == ItemType.Cat1 || type == ItemType.Cat2 || type == ItemType.Monster || type == ItemType.Factory || type == ItemType.Cake || type == ItemType.FireflyBox)
        {
            return false;
        }
        if (IsBombBreaker() && isSecondBomb)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Cats and rainbows are protected only when uncovered, so a covered one can still be hit to
    /// peel its lock or oil. Monsters, factories and firefly boxes always refuse, a cake refuses on
    /// its last layer, and an armed bomb refuses until forced.
    /// </summary>
    public bool Destroyable()
    {
        if (((type == ItemType.Cat1 || type == ItemType.Cat2) && node.lockScript == null && node.oil == null && movableOil == null) || type == ItemType.Monster || type == ItemType.Factory || (type == ItemType.Cake && layerNumber == 1) || type == ItemType.FireflyBox || (type == ItemType.CookieRainbow && node.lockScript == null && node.oil == null && movableOil == null))
        {
            return false;
        }
        if (IsBombBreaker() && isSecondBomb)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True when a lock or oil sits on the node, or a movable oil rides the item; false with no
    /// node.
    /// </summary>
    public bool HasUpperLayer()
    {
        if (node == null)
        {
            return false;
        }
        if (node.lockScript == null && node.oil == null)
        {
            return movableOil != null;
        }
        return true;
    }

    /// <summary>
    /// Chocolate, stones, hard stone, factory, cake and firefly box never move.
    /// </summary>
    public bool Movable()
    {
        if (type == ItemType.Chocolate || type == ItemType.Chocolate1Layer || type == ItemType.Chocolate2Layer || type == ItemType.Chocolate3Layer || type == ItemType.Chocolate4Layer || type == ItemType.Chocolate5Layer || type == ItemType.Chocolate6Layer || type == ItemType.Stone1Layer || type == ItemType.Stone2Layer || type == ItemType.Stone3Layer || type == ItemType.Stone4Layer || type == ItemType.Stone5Layer || type == ItemType.StoneOil || type == ItemType.HardStone || type == ItemType.Factory || type == ItemType.Cake || type == ItemType.FireflyBox)
        {
            return false;
        }
        // A lock or oil of any type but None pins the item in place.
        if (node.lockScript != null && node.lockScript.type != LockType.None)
        {
            return false;
        }
        if (node.oil != null && node.oil.type != OilType.None)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Stones, chocolate, coconuts and moving static stones do not damage their neighbours.
    /// </summary>
    public bool CanDestroyNeighborItems()
    {
        if (IsStone() || IsChocolate() || IsCoconut() || IsMoveStaticStone(type))
        {
            return false;
        }
        return true;
    }

    public bool IsEgg()
    {
        if (type == ItemType.Egg1 || type == ItemType.Egg2 || type == ItemType.Egg3 || type == ItemType.Egg4 || type == ItemType.Egg5 || type == ItemType.Egg6)
        {
            return true;
        }
        return false;
    }

    public bool IsButterfly()
    {
        if (type == ItemType.Butterfly1 || type == ItemType.Butterfly2 || type == ItemType.Butterfly3 || type == ItemType.Butterfly4 || type == ItemType.Butterfly5 || type == ItemType.Butterfly6)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only bombs and line breakers count; the rainbow does not.
    /// </summary>
    public bool IsBreaker()
    {
        return IsBombBreaker() || IsColOrRowBreaker();
    }

    private bool IsBombBreaker(ItemType type)
    {
        if (type == ItemType.Cookie1BombBreaker || type == ItemType.Cookie2BombBreaker || type == ItemType.Cookie3BombBreaker || type == ItemType.Cookie4BombBreaker || type == ItemType.Cookie5BombBreaker || type == ItemType.Cookie6BombBreaker)
        {
            return true;
        }
        return false;
    }

    internal bool IsColumnBreaker(ItemType type)
    {
        if (type == ItemType.Cookie1ColumnBreaker || type == ItemType.Cookie2ColumnBreaker || type == ItemType.Cookie3ColumnBreaker || type == ItemType.Cookie4ColumnBreaker || type == ItemType.Cookie5ColumnBreaker || type == ItemType.Cookie6ColumnBreaker)
        {
            return true;
        }
        return false;
    }

    internal bool IsRomBreaker(ItemType type)
    {
        if (type == ItemType.Cookie1RowBreaker || type == ItemType.Cookie2RowBreaker || type == ItemType.Cookie3RowBreaker || type == ItemType.Cookie4RowBreaker || type == ItemType.Cookie5RowBreaker || type == ItemType.Cookie6RowBreaker)
        {
            return true;
        }
        return false;
    }

    public bool IsColOrRomBreaker(ItemType check)
    {
        return IsColumnBreaker() || IsRomBreaker();
    }

    public bool IsColOrRowBreaker()
    {
        return IsColumnBreaker() || IsRomBreaker();
    }

    public bool IsColumnBreaker()
    {
        if (type == ItemType.Cookie1ColumnBreaker || type == ItemType.Cookie2ColumnBreaker || type == ItemType.Cookie3ColumnBreaker || type == ItemType.Cookie4ColumnBreaker || type == ItemType.Cookie5ColumnBreaker || type == ItemType.Cookie6ColumnBreaker)
        {
            return true;
        }
        return false;
    }

    public bool IsRowBreaker()
    {
        if (type == ItemType.Cookie1RowBreaker || type == ItemType.Cookie2RowBreaker || type == ItemType.Cookie3RowBreaker || type == ItemType.Cookie4RowBreaker || type == ItemType.Cookie5RowBreaker || type == ItemType.Cookie6RowBreaker)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Cats are collectable unless a movable oil covers them.
    /// </summary>
    public bool IsCollectable()
    {
        if (movableOil != null)
        {
            return false;
        }
        if (type == ItemType.Cat1 || type == ItemType.Cat2)
        {
            return true;
        }
        return false;
    }

    public bool IsRomBreaker()
    {
        if (type == ItemType.Cookie1RowBreaker || type == ItemType.Cookie2RowBreaker || type == ItemType.Cookie3RowBreaker || type == ItemType.Cookie4RowBreaker || type == ItemType.Cookie5RowBreaker || type == ItemType.Cookie6RowBreaker)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks column, row or bomb with equal odds, since Random.Range with ints excludes 3. It goes
    /// through the Next setter, so the creation sound plays, and it needs color between 1 and 6.
    /// </summary>
    public void SetRandomCookieBreakerNextType()
    {
        int kind = UnityEngine.Random.Range(0, 3);
        if (kind == 0)
        {
            Next = (ItemType)Enum.Parse(typeof(ItemType), "Cookie" + color + "ColumnBreaker");
        }
        else if (kind == 1)
        {
            Next = (ItemType)Enum.Parse(typeof(ItemType), "Cookie" + color + "RowBreaker");
        }
        else
        {
            Next = (ItemType)Enum.Parse(typeof(ItemType), "Cookie" + color + "BombBreaker");
        }
    }

    public bool IsCookie()
    {
        if (type == ItemType.Cookie1 || type == ItemType.Cookie2 || type == ItemType.Cookie3 || type == ItemType.Cookie4 || type == ItemType.Cookie5 || type == ItemType.Cookie6)
        {
            return true;
        }
        return false;
    }

    public bool IsChocolate()
    {
        if (type == ItemType.Chocolate || type == ItemType.Chocolate1Layer || type == ItemType.Chocolate2Layer || type == ItemType.Chocolate3Layer || type == ItemType.Chocolate4Layer || type == ItemType.Chocolate5Layer || type == ItemType.Chocolate6Layer)
        {
            return true;
        }
        return false;
    }

    public bool IsStone()
    {
        if (type == ItemType.Stone1Layer || type == ItemType.Stone2Layer || type == ItemType.Stone3Layer || type == ItemType.Stone4Layer || type == ItemType.Stone5Layer || type == ItemType.StoneOil)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Instance shortcut for the name-based static test.
    /// </summary>
    public bool IsMoveStaticStone()
    {
        return IsMoveStaticStone(type);
    }

    public bool IsCoconut()
    {
        if (type == ItemType.Coconut1Layer || type == ItemType.Coconut2Layer || type == ItemType.Coconut3Layer || type == ItemType.Coconut4Layer || type == ItemType.Coconut5Layer)
        {
            return true;
        }
        return false;
    }

    public bool IsBombBreaker()
    {
        if (type == ItemType.Cookie1BombBreaker || type == ItemType.Cookie2BombBreaker || type == ItemType.Cookie3BombBreaker || type == ItemType.Cookie4BombBreaker || type == ItemType.Cookie5BombBreaker || type == ItemType.Cookie6BombBreaker)
        {
            return true;
        }
        return false;
    }

    public bool IsRainbowBreaker()
    {
        if (type == ItemType.CookieRainbow)
        {
            return true;
        }
        return false;
    }

    public bool IsTimebomb()
    {
        return type == ItemType.Timebomb;
    }

    public bool IsCookieRainbow()
    {
        return type == ItemType.CookieRainbow;
    }

    public bool IsFactory()
    {
        return type == ItemType.Factory;
    }
}
