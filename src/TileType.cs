/// <summary>
/// Tile kinds; Tile's type field starts at None, which is zero.
/// </summary>
public enum TileType
{
    None = 0,
    LightTile,
    DarkTile,
    PassThrough
}
