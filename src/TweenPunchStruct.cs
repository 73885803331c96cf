using System;

/// <summary>
/// Settings of a punch or shake tween, set in the Inspector or in code.
/// </summary>
[Serializable]
public struct TweenPunchStruct
{
    public float duration;
    public int vibrato;
    public bool snapping;
    public float randomness;
    public float strength;

    public TweenPunchStruct(float duration, int vibrato) : this(duration, vibrato, false, 0f, 0f)
    {
    }

    public TweenPunchStruct(float duration, int vibrato, bool snapping, float randomness, float strength)
    {
        this.duration = duration;
        this.vibrato = vibrato;
        this.snapping = snapping;
        this.randomness = randomness;
        this.strength = strength;
    }
}
