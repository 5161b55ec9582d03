/*
 * Draws a UI diamond whose four tips sit at fractions of half the rect width from the centre. Each
 * fraction is clamped into 0..1 and written back to its field on every mesh rebuild.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// diamond graph created with procedural vertices with controllable scale for drawing percentages 
/// </summary>

namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu("UI/Extensions/Primitives/Diamond Graph")]
	public class DiamondGraph : UIPrimitiveBase
	{
        public float left = 1f;
        public float up = 1f;
        public float right = 1f;
        public float down = 1f;

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
			// Half the width sets the reach on both axes, so the rect height is ignored; width 200
			// with up 0.5 puts the top tip at y = 50.
			float v = rectTransform.rect.width/2f;

            // KEEP in 0:1 range
            left = Math.Min(1f, Math.Max(0f, left));
            up = Math.Min(1f, Math.Max(0f, up));
            right = Math.Min(1f, Math.Max(0f, right));
            down = Math.Min(1f, Math.Max(0f, down));

            Color32 color32 = color;

            vh.AddVert(new Vector3(-v*left, 0), color32, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(0, v*up), color32, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(v*right, 0), color32, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(0, -v*down), color32, new Vector2(1f, 0f));

            // Vertices run left, top, right, bottom, so these two triangles split the diamond
            // along its horizontal diagonal.
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
		}
	}
}
