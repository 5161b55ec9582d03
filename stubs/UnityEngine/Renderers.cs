// Stand-in for Unity's renderers, Material, Shader, Sprite and Texture: they keep what is set and give it back; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Renderer keeps one material reference plus a flag for whether it is already this renderer's
    /// own copy. bounds centres a box of LocalSize times the lossy scale on the transform position.
    /// SpriteRenderer takes its LocalSize from its sprite.
    /// </summary>
    public class Renderer : Component
    {
        bool on = true;
        Material shared;
        bool instanced;

        public bool enabled { get { return on; } set { on = value; } }

        public Material sharedMaterial { get { return shared; } set { shared = value; instanced = false; } }
        // Like Unity, the first read hands out this renderer's own copy of the shared material.
        public Material material
        {
            get
            {
                if (!instanced && shared != null) { shared = Instantiate(shared); instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }

        internal virtual Vector3 LocalSize { get { return Vector3.one; } }
        public Bounds bounds
        {
            get
            {
                // Rotation and the sprite's own centre are left out, so a sprite with an
                // off-centre pivot gets a box centred on the transform, unlike Unity.
                Vector3 s = Vector3.Scale(LocalSize, transform.lossyScale);
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        // Scenes here can't set a renderer's sprite, so it starts with a blank one.
        public Sprite sprite { get; set; } = new Sprite();
        public Color color { get; set; } = Color.white;
        internal override Vector3 LocalSize { get { return sprite != null ? sprite.bounds.size : Vector3.zero; } }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; } = new Gradient();
        public void Clear() { }
    }

    public class LineRenderer : Renderer
    {
        List<Vector3> points = new List<Vector3> { Vector3.zero, Vector3.zero };

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; } = new Gradient();

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < points.Count) points[index] = position;
            else Debug.LogError("LineRenderer.SetPosition index out of bounds!");
        }
        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < points.Count; i++) points[i] = positions[i];
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetColor(string property, Color value) { colors[property] = value; }
        public Color GetColor(string property) { return colors.TryGetValue(property, out var c) ? c : Color.white; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; } = 1;
        public int height { get; protected set; } = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        // A blank placeholder sprite is one world unit square.
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, new Vector3(1, 1, 0));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
            var center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0);
            return new Sprite { texture = texture, bounds = new Bounds(center, size) };
        }
    }
}
