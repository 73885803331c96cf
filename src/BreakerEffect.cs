/// <summary>
/// Breaker effect kinds; None is zero, so an unset value means none.
/// </summary>
public enum BreakerEffect
{
    None = 0,
    Row,
    Column,
    Cross,
    BigRow,
    BigColumn,
    BigCross
}
