/*
 * Component holding only a lock's LockType.
 */
using UnityEngine;

public class Lock : MonoBehaviour
{
    public LockType type;
}
