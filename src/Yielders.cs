using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shares one WaitForSeconds per duration, so coroutines don't allocate a new one on every wait.
/// </summary>
public static class Yielders
{
    private static Dictionary<float, WaitForSeconds> waitForSecondsDict = new Dictionary<float, WaitForSeconds>();

    public static WaitForSeconds GetWaitForSeconds(float seconds)
    {
        WaitForSeconds wait;
        if (!waitForSecondsDict.TryGetValue(seconds, out wait))
        {
            wait = new WaitForSeconds(seconds);
            waitForSecondsDict.Add(seconds, wait);
        }
        return wait;
    }
}
