/// <summary>
/// Booster kinds; None is zero, and GetBoosterItemAmount returns 0 for it.
/// </summary>
public enum BoosterType
{
    None = 0,
    SingleDestroy,
    BombDestroy,
    SameDestroy
}
