using UnityEngine;

/// <summary>
/// Marks a node's footcloth; the node and the board do the spreading.
/// </summary>
public class Footcloth : MonoBehaviour
{
}
