/*
 * Component holding only an oil's OilType.
 */
using UnityEngine;

public class Oil : MonoBehaviour
{
    public OilType type;
}
