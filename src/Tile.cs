using UnityEngine;

/// <summary>
/// The tile under a node. SetBoard lays the board's frame around the tile from its neighbours.
/// </summary>
public class Tile : MonoBehaviour
{
    public Node node;
    public TileType type;
    public bool IsSpawner;

    /// <summary>
    /// Only tiles that hold items get a frame: a straight piece on each side facing a cell off
    /// the board, an outer corner where both sides of a corner face off the board, and an inner
    /// corner where both sides are on the board but the diagonal cell is not.
    /// </summary>
    public void SetBoard()
    {
        if (!node.CanStoreItem())
        {
            return;
        }
        float half = node.board.nodeSize / 2f;
        bool top = IsBoard(node.TopNeighbor());
        bool bottom = IsBoard(node.BottomNeighbor());
        bool left = IsBoard(node.leftNeighbor());
        bool right = IsBoard(node.RightNeighbor());

        if (!top)
        {
            AddPiece(Configure.TileBoardTop + "middle", new Vector3(0f, half, 0f));
        }
        if (!bottom)
        {
            AddPiece(Configure.TileBoardBottom + "middle", new Vector3(0f, -half, 0f));
        }
        if (!left)
        {
            AddPiece(Configure.TileBoardLeft + "middle", new Vector3(-half, 0f, 0f));
        }
        if (!right)
        {
            AddPiece(Configure.TileBoardRight + "middle", new Vector3(half, 0f, 0f));
        }

        AddCorner(Configure.TileBoardTop + "left", top, left, IsBoard(node.TopLeftNeighbor()), new Vector3(-half, half, 0f));
        AddCorner(Configure.TileBoardTop + "right", top, right, IsBoard(node.TopRightNeighbor()), new Vector3(half, half, 0f));
        AddCorner(Configure.TileBoardBottom + "left", bottom, left, IsBoard(node.BottomLeftNeighbor()), new Vector3(-half, -half, 0f));
        AddCorner(Configure.TileBoardBottom + "right", bottom, right, IsBoard(node.BottomRightNeighbor()), new Vector3(half, -half, 0f));
    }

    private bool IsBoard(Node neighbor)
    {
        return neighbor != null && neighbor.CanStoreItem();
    }

    private void AddCorner(string path, bool side1, bool side2, bool diagonal, Vector3 localPosition)
    {
        if (!side1 && !side2)
        {
            AddPiece(path, localPosition);
        }
        else if (side1 && side2 && !diagonal)
        {
            AddPiece(path + "_in", localPosition);
        }
    }

    private void AddPiece(string path, Vector3 localPosition)
    {
        GameObject go = Instantiate(Resources.Load(path), transform) as GameObject;
        go.name = path.Substring(Configure.TileBar.Length).Replace('/', '_');
        go.transform.localPosition = localPosition;
    }
}
