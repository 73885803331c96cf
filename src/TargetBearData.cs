/*
 * Serializable target entry pairing a type string, its nodes and an order; the constructor leaves
 * cleared false and bearGameObject null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TargetBearData
{
    public string type;
    public List<Node> nodes;
    public int order;
    public bool cleared;
    public GameObject bearGameObject;

    public TargetBearData(string type, List<Node> nodes, int order)
    {
        this.type = type;
        this.nodes = nodes;
        this.order = order;
    }
}
