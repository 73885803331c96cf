/*
 * Recolours a UI graphic's mesh along its horizontal or vertical extent. ModifyMesh finds the
 * smallest and largest vertex coordinate on the chosen axis and maps each vertex to a position
 * between them. It then samples EffectGradient at that position and combines the sample with the
 * vertex's colour through BlendColor. The default gradient runs from black at the minimum edge to
 * white at the maximum and is multiplied into the existing colour.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/UGUI_Gradient")]
    public class Gradient : BaseMeshEffect
    {
        [SerializeField]
        private GradientType _gradientType = GradientType.Horizontal;
        /// <summary>
        /// Limited to -1..1 and subtracted from each vertex's normalised position before sampling,
        /// so a positive value shifts the gradient's colours toward the maximum edge.
        /// </summary>
        [SerializeField, Range(-1f, 1f)]
        private float _offset = 0;

        [SerializeField]
        private Blend _blendMode = Blend.Multiply;

        [SerializeField]
        private UnityEngine.Gradient _effectGradient = new UnityEngine.Gradient
        {
            colorKeys = new GradientColorKey[] { new GradientColorKey(Color.black, 0), new GradientColorKey(Color.white, 1.0f) }
        };

        public Blend BlendMode
        {
            get { return _blendMode; }
            set { _blendMode = value; }
        }

        public UnityEngine.Gradient EffectGradient
        {
            get { return _effectGradient; }
            set { _effectGradient = value; }
        }

        public GradientType GradientType
        {
            get { return _gradientType; }
            set { _gradientType = value; }
        }

        public float Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }
        public override void ModifyMesh(VertexHelper helper)
        {
            // The effect is skipped while the component is inactive or the mesh has no vertices,
            // so vertexList[0] below always exists.
            if (!IsActive() || helper.currentVertCount == 0)
            {
                return;
            }

            List<UIVertex> vertexList = new List<UIVertex>();
            helper.GetUIVertexStream(vertexList);

            int nCount = vertexList.Count;
            switch (GradientType)
            {
                case GradientType.Horizontal:
                    {
                        float minX = vertexList[0].position.x;
                        float maxX = vertexList[0].position.x;

                        float curPos = 0;
                        // The extents come from the triangle vertex stream, which covers the same
                        // positions as the helper's vertices. Because min and max start at vertex
                        // 0, the else-if is enough, since no value can be above max and below min
                        // at once.
                        for (int i = nCount - 1; i >= 1; --i)
                        {
                            curPos = vertexList[i].position.x;
                            if (curPos > maxX)
                                maxX = curPos;
                            else if (curPos < minX)
                                minX = curPos;
                        }

                        float invW = 1.0f / (maxX - minX);

                        UIVertex vertex = new UIVertex();
                        for (int i = 0; i < helper.currentVertCount; ++i)
                        {
                            helper.PopulateUIVertex(ref vertex, i);
                            // Example: with minX -50, maxX 50 and Offset 0.25, a vertex at x 0
                            // maps to 0.5 - 0.25 = 0.25 and takes the gradient colour a quarter of
                            // the way along.
                            vertex.color = BlendColor(vertex.color, EffectGradient.Evaluate((vertex.position.x - minX) * invW - Offset));
                            helper.SetUIVertex(vertex, i);
                        }
                    }
                    break;
                case GradientType.Vertical:
                    {
                        float minY = vertexList[0].position.y;
                        float maxY = vertexList[0].position.y;

                        float curPos = 0;
                        for (int i = nCount - 1; i >= 1; --i)
                        {
                            curPos = vertexList[i].position.y;
                            if (curPos > maxY)
                                maxY = curPos;
                            else if (curPos < minY)
                                minY = curPos;
                        }

                        float invH = 1.0f / (maxY - minY);

                        UIVertex vertex = new UIVertex();
                        for (int i = 0; i < helper.currentVertCount; ++i)
                        {
                            helper.PopulateUIVertex(ref vertex, i);
                            vertex.color = BlendColor(vertex.color, EffectGradient.Evaluate((vertex.position.y - minY) * invH - Offset));
                            helper.SetUIVertex(vertex, i);
                        }
                    }
                    break;
            };
        }

        private Color BlendColor(Color colorA, Color colorB)
        {
            switch (BlendMode)
            {
                case Blend.Add:
                    // Color operators act on all four channels, so Add can push channels, alpha
                    // included, above 1, and Multiply also multiplies alpha; for example, white
                    // times a 0.5 grey sample gives 0.5 grey.
                    return colorA + colorB;
                case Blend.Multiply:
                    return colorA * colorB;
                case Blend.Overwrite:
                default:
                    return colorB;
            }
        }
    }
}
