// Stand-in for the Unity engine: UIVertex and the colour Gradient used by UI mesh effects.
namespace UnityEngine
{
    /// <summary>
    /// Only the position and the colour are kept in this stub, while Unity's UIVertex also carries
    /// normal, tangent and UV fields.
    /// </summary>
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };

        // Linear between the colour keys; alpha is 1.
        public Color Evaluate(float time)
        {
            float t = Mathf.Clamp01(time);
            GradientColorKey[] keys = colorKeys;
            Color c = keys[0].color;
            if (t > keys[0].time)
            {
                c = keys[keys.Length - 1].color;
                for (int i = 1; i < keys.Length; i++)
                {
                    if (t <= keys[i].time)
                    {
                        GradientColorKey a = keys[i - 1], b = keys[i];
                        c = Color.Lerp(a.color, b.color, b.time > a.time ? (t - a.time) / (b.time - a.time) : 1);
                        break;
                    }
                }
            }
            c.a = 1;
            return c;
        }
    }
}
