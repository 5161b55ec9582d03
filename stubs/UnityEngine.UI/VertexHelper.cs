// Stand-in for Unity UI's VertexHelper and UIVertex: keeps the vertices and triangles a graphic adds.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's UIVertex, this has no tangent, uv2 or uv3 fields.
    /// </summary>
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;

        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero,
            normal = new Vector3(0f, 0f, -1f),
            color = new Color32(255, 255, 255, 255),
            uv0 = Vector2.zero,
            uv1 = Vector2.zero
        };
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> verts = new List<UIVertex>();
        private readonly List<int> indices = new List<int>();

        public int currentVertCount { get { return verts.Count; } }

        public int currentIndexCount { get { return indices.Count; } }

        public void Clear()
        {
            verts.Clear();
            indices.Clear();
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            UIVertex v = UIVertex.simpleVert;
            v.position = position;
            v.color = color;
            v.uv0 = uv0;
            verts.Add(v);
        }

        public void AddVert(UIVertex v)
        {
            verts.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            indices.Add(idx0);
            indices.Add(idx1);
            indices.Add(idx2);
        }

        // Four corners in order, drawn as the triangles 0-1-2 and 2-3-0.
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = currentVertCount;
            for (int i = 0; i < 4; i++)
                AddVert(verts[i]);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = verts[i];
        }
    }
}
