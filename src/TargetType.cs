/// <summary>
/// Names the target kinds, numbered upward from None, which is zero.
/// </summary>
public enum TargetType
{
    None = 0,
    Cookie,
    Cat,
    Stone,
    HardStone,
    MoveStaticStone,
    Coconut,
    Chocolate,
    Oil,
    Lock,
    Jelly,
    Bear,
    Firefly,
    Footcloth,
    Bomb,
    Line,
    Same
}
