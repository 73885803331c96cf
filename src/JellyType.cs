/// <summary>
/// Jelly kinds; None is zero, the default of an unset Jelly.type.
/// </summary>
public enum JellyType
{
    None = 0,
    Jelly1,
    Jelly2
}
