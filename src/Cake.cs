using System.Collections.Generic;

/// <summary>
/// One 2x2 cake: the nodes holding its four parts.
/// </summary>
public class Cake
{
    public int index;
    public List<Node> cakeParts;

    public Cake(int index, List<Node> cakeParts)
    {
        this.index = index;
        this.cakeParts = cakeParts;
    }
}
