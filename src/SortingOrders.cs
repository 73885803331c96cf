/*
 * Integer sorting orders for board overlay layers and for UI panels that must sit above them.
 */
using UnityEngine;

public class SortingOrders
{
    public const int S_Footcloth = 1;                          // 足迹
    public const int S_Oil = 10;                               // 毛球
    public const int S_Lock = 11;                              // 镣铐

    public const int S_Moveoil = 9;

    public const int UI_Top = 10;                              // UI的
    public const int UI_NewbieHelp = 30;
}
