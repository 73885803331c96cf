/*
 * Serializable pair of strings: a level name and a Spine skin name.
 */
using System;

[Serializable]
public class BigLevelInfo
{
    public string Name;
    public string SpineSkinName;
}
