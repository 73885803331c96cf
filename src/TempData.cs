using System.Collections.Generic;

/// <summary>
/// Choices carried from the level info panel into the level that starts next.
/// </summary>
public class TempData
{
    /// <summary>
    /// Picked pre-level items: 0 col/row breaker, 1 bomb breaker, 2 rainbow.
    /// </summary>
    public List<int> magicSelectList = new List<int>();
}
