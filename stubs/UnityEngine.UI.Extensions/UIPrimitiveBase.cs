// Stand-in for the UI Extensions library's primitive base: a maskable graphic with the vertex helper its shapes call.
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
    }
}
