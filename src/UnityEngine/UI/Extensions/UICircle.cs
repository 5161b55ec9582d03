/*
 * Draws a UI ring or filled disc from one quad per angular step, handed to the VertexHelper
 * whenever Unity rebuilds the mesh. In fixed-segment mode, a share of the segment count is drawn
 * with a whole 0..1 texture square per quad. Otherwise all segments are spread over the fill
 * angle, with UVs mapped from each point's position in the rect. Update keeps the line thickness
 * within half the width.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/Primitives/UI Circle")]
    public class UICircle : UIPrimitiveBase
    {
        [Tooltip("Should the primitive fill draw by segments or absolute percentage")]
        public bool FixedToSegments;
        [Tooltip("The circular fill percentage of the primitive, affected by FixedToSegments")]
        [Range(0, 100)]
        public int fillPercent = 100;
        [Tooltip("Draw the primitive filled or as a line")]
        public bool fill = true;
        [Tooltip("If not filled, the thickness of the primitive line")]
        public float thickness = 5;
        [Tooltip("The number of segments to draw the primitive, more segments = smoother primitive")]
        [Range(0, 360)]
        public int segments = 360;

        void Update()
        {
            // Bounding thickness keeps inner between outer and zero, so with a centred pivot and
            // width 100 the line can reach at most from the edge to the centre.
            thickness = Mathf.Clamp(thickness, 0, rectTransform.rect.width / 2);
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // The radius is negative for a centred pivot: width 100 gives outer -50, so angle 0
            // lands at (-50, 0), the left edge. Only pivot.x and width are used, so a non-square
            // rect still gets a circle.
            float outer = -rectTransform.pivot.x*rectTransform.rect.width;
            float inner = -rectTransform.pivot.x*rectTransform.rect.width + thickness;

            vh.Clear();

            // prevOuter and prevInner carry state between StepThroughPointsAndFill calls, so the segments
            // must be emitted in angle order.
            Vector2 prevOuter = Vector2.zero;
            Vector2 prevInner = Vector2.zero;
            Vector2 uv0 = new Vector2(0, 0);
            Vector2 uv1 = new Vector2(0, 1);
            Vector2 uv2 = new Vector2(1, 1);
            Vector2 uv3 = new Vector2(1, 0);

            Vector2 pos0;
            Vector2 pos1;
            Vector2 pos2;
            Vector2 pos3;

            if (FixedToSegments)
            {
                float fillAmount = (float)fillPercent/100;
                float degrees = 360f/segments;
                // This counts steps, not quads, and the first step has no area. At 100% with 360
                // segments, 361 steps give 360 visible quads that close the circle; at 50%,
                // (int)(361 × 0.5) = 180 steps give 179 quads.
                int fillvalue = (int)((segments+1) * fillAmount); //Make sure the last vertex before the center is connected to the first
                for (int i = 0; i < fillvalue; i++)
                {
                    // Each step advances 360/segments degrees whatever the fill, so fillPercent
                    // only shortens the run.
                    float rad = Mathf.Deg2Rad*(i*degrees);
                    float c = Mathf.Cos(rad);
                    float s = Mathf.Sin(rad);

                    // Each quad gets the full texture square, so the texture repeats once per
                    // segment.
                    uv0 = new Vector2(0, 1);
                    uv1 = new Vector2(1, 1);
                    uv2 = new Vector2(1, 0);
                    uv3 = new Vector2(0, 0);

                    StepThroughPointsAndFill(outer, inner, ref prevOuter, ref prevInner, out pos0, out pos1, out pos2, out pos3, c,
                        s);
                    vh.AddUIVertexQuad(SetVbo(new[] {pos0, pos1, pos2, pos3},
                        new[] {uv0, uv1, uv2, uv3}));
                }
            }
            else
            {
                // The fill angle is split into segments equal steps, and running segments + 1
                // steps puts the last point exactly on the fill angle. E.g. 25% with 4 segments
                // steps π/8 from 0 to π/2.
                float radians = fillPercent/100f*(Mathf.PI*2)/segments;
                float current = 0;

                float width = rectTransform.rect.width;
                float height = rectTransform.rect.height;

                for (int i = 0; i < segments + 1; i++)
                {
                    float c = Mathf.Cos(current);
                    float s = Mathf.Sin(current);

                    StepThroughPointsAndFill(outer, inner, ref prevOuter, ref prevInner, out pos0, out pos1, out pos2, out pos3, c,
                        s);
                    // Dividing each position by the rect size and adding 0.5 spreads the texture
                    // across the rect; with a centred pivot the left edge maps to u = 0.
                    uv0 = new Vector2(pos0.x/width + 0.5f, pos0.y/height + 0.5f);
                    uv1 = new Vector2(pos1.x/width + 0.5f, pos1.y/height + 0.5f);
                    uv2 = new Vector2(pos2.x/width + 0.5f, pos2.y/height + 0.5f);
                    uv3 = new Vector2(pos3.x/width + 0.5f, pos3.y/height + 0.5f);

                    vh.AddUIVertexQuad(SetVbo(new[] {pos0, pos1, pos2, pos3},
                        new[] {uv0, uv1, uv2, uv3}));
                    current += radians;
                }
            }

        }

        // The quad of one segment: from the previous step's outer and inner points to this step's,
        // at the angle whose cosine and sine are c and s; filled, the inner points are the centre.
        // The first step (no previous points yet) starts where it ends, so its quad has no area.
        private void StepThroughPointsAndFill(float outer, float inner, ref Vector2 prevOuter, ref Vector2 prevInner,
            out Vector2 pos0, out Vector2 pos1, out Vector2 pos2, out Vector2 pos3, float c, float s)
        {
            Vector2 outerPoint = new Vector2(outer * c, outer * s);
            Vector2 innerPoint = fill ? Vector2.zero : new Vector2(inner * c, inner * s);
            // Two zero vectors are the only sign of a first step. When filled, the inner point is
            // always zero, so only prevOuter tells a first step from a later one.
            if (prevOuter == Vector2.zero && prevInner == Vector2.zero)
            {
                prevOuter = outerPoint;
                prevInner = innerPoint;
            }
            pos0 = prevOuter;
            pos1 = outerPoint;
            pos2 = innerPoint;
            pos3 = prevInner;
            prevOuter = outerPoint;
            prevInner = innerPoint;
        }
    }
}
