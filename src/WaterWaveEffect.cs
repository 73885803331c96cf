using UnityEngine;

/// <summary>
/// The ripple over the screen when rainbows clear the board. The ring is kept as state (centre,
/// radius, strength); drawing it is the renderer's part.
/// </summary>
public class WaterWaveEffect : MonoBehaviour
{
    public bool enableEffect;
    // Same pace and reach as the board's clearing ring.
    public float waveSpeed = 4.5f;
    public float maxRadius = 20f;

    public Vector3 waveCenter;
    public float waveRadius;
    public float waveStrength;

    public void StartWave(Vector3 worldPosition)
    {
        waveCenter = worldPosition;
        waveRadius = 0f;
        waveStrength = 1f;
    }

    void Update()
    {
        if (!enableEffect)
        {
            return;
        }
        waveRadius += waveSpeed * Time.deltaTime;
        waveStrength = 1f - waveRadius / maxRadius;
        if (waveRadius >= maxRadius)
        {
            waveStrength = 0f;
            enableEffect = false;
        }
    }
}
