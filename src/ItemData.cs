/*
 * Serializable cell item record: the constructor sets type, color, layer and the random flag,
 * leaving the cake fields at zero and movableOil null until assigned.
 */
using UnityEngine;

[System.Serializable]
public class ItemData
{
    public ItemType type;
    public int color;
    public int layerNumber;
    public int cakePart;
    public int cakeIndex;
    public bool isOriginalRandom;
    public MovableOilData movableOil;

    public ItemData(ItemType type, int color, int layerNumber, bool random = false)
    {
        this.type = type;
        this.color = color;
        this.layerNumber = layerNumber;
        this.isOriginalRandom = random;
    }
}
