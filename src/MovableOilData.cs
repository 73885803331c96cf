/*
 * Serializable holder for a single layer number set by the constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class MovableOilData
{
    public int layerNumber;

    public MovableOilData(int layerNum)
    {
        this.layerNumber = layerNum;
    }
}
