/*
 * Serializable description of one level goal holding a target type, item kind, color, amount and
 * sprite path.
 */
using System;
using UnityEngine;

[Serializable]
public class GameTarget
{
    public TargetType type;
    public ItemType itemType;
    public int color;
    public int amount;
    public string spritePath;

    /// <summary>
    /// Leaves itemType at the enum's default value; the overload below sets it.
    /// </summary>
    public GameTarget(TargetType type, int color, int amount, string spritePath)
    {
        this.type = type;
        this.color = color;
        this.amount = amount;
        this.spritePath = spritePath;
    }

    public GameTarget(TargetType type, ItemType itemType, int color, int amount, string spritePath)
    {
        this.type = type;
        this.itemType = itemType;
        this.color = color;
        this.amount = amount;
        this.spritePath = spritePath;
    }
}
