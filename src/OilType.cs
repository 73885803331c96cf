/// <summary>
/// Oil kinds; None is zero, the default of an unset Oil.type.
/// </summary>
public enum OilType
{
    None = 0,
    Oil1,
    Oil2
}
