// Stand-in for the UI Extensions library's primitive base: a maskable graphic with the quad helpers its shapes call.
namespace UnityEngine.UI.Extensions
{
    public class UIPrimitiveBase : MaskableGraphic
    {
        // One vertex per point, in the graphic's colour, with the matching uv.
        protected UIVertex[] SetVbo(Vector2[] vertices, Vector2[] uvs)
        {
            UIVertex[] vbo = new UIVertex[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                UIVertex vert = UIVertex.simpleVert;
                vert.color = color;
                vert.position = vertices[i];
                vert.uv0 = uvs[i];
                vbo[i] = vert;
            }
            return vbo;
        }

        // The quad of one ring segment: from the previous step's outer and inner points to this
        // step's, at the angle whose cosine and sine are c and s. The first step (no previous
        // points yet) starts where it ends, so its quad has no area.
        protected void StepThroughPointsAndFill(float outer, float inner, ref Vector2 prevX, ref Vector2 prevY,
            out Vector2 pos0, out Vector2 pos1, out Vector2 pos2, out Vector2 pos3, float c, float s)
        {
            Vector2 outerPoint = new Vector2(outer * c, outer * s);
            Vector2 innerPoint = new Vector2(inner * c, inner * s);
            if (prevX == Vector2.zero && prevY == Vector2.zero)
            {
                prevX = outerPoint;
                prevY = innerPoint;
            }
            pos0 = prevX;
            pos1 = outerPoint;
            pos2 = innerPoint;
            pos3 = prevY;
            prevX = outerPoint;
            prevY = innerPoint;
        }
    }
}
