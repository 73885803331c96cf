/*
 * Component tying a jelly's JellyType to the Node it sits on.
 */
using UnityEngine;

public class Jelly : MonoBehaviour
{
    public JellyType type;
    public Node node;
}
