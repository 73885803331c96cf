/*
 * Two option sets, gradient direction and colour blend mode, placed in UnityEngine.UI.
 */
namespace UnityEngine.UI
{
    public enum GradientType
    {
        Horizontal,
        Vertical
    }

    public enum Blend
    {
        Overwrite,
        Add,
        Multiply
    }
}
