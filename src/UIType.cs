/// <summary>
/// Panel kinds passed to UIManager.ShowPanel; None is the zero default.
/// </summary>
public enum UIType
{
    None = 0,
    Store,
    LevelInfo,
    RaycastMask,
    QuitGame,
    Discount,
    Discount0099,
    Discount0499,
    Discount0999,
    Discount1999,
    Discount4999,
    Discount9999
}
