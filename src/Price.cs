/*
 * Fixed coin prices for out-of-move offers, in-game boosters and pre-game items, plus a lookup
 * from booster type to price.
 */
using UnityEngine;

public class Price
{
    public const int OutOfMove1 = 900;
    public const int OutOfMove2 = 1200;
    public const int OutOfMove3 = 1500;
    public const int MagicHammer = 400;
    public const int MagicColRowBreaker = 500;
    public const int MagicSame = 500;
    public const int GameBeforeItemColRow = 400;
    public const int GameBeforeItemBomb = 500;
    public const int GameBeforeItemRainbow = 400;



    public static int GetMagicPrice(BoosterType type)
    {
        // Starts at 500, and only SingleDestroy overrides it. So the hammer costs 400, and every
        // other type, None included, costs 500.
        int result = Price.MagicColRowBreaker;
        switch (type)
        {
            case BoosterType.None:
                break;
            case BoosterType.SingleDestroy:
                result = Price.MagicHammer;
                break;
            case BoosterType.BombDestroy:
                break;
            case BoosterType.SameDestroy:
                break;
            default:
                break;
        }
        return result;
    }
}
