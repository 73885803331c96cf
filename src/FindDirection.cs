/// <summary>
/// Search direction by row or column; None is zero, the default.
/// </summary>
public enum FindDirection
{
    None = 0,
    Row,
    Colum
}
