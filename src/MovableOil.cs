using UnityEngine;

/// <summary>
/// Oil on an item; each hit takes one layer off.
/// </summary>
public class MovableOil : MonoBehaviour
{
    public int layerNumber;
}
