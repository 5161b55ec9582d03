// Stand-in for Unity's Camera (orthographic, screen/world conversion), Canvas and CanvasGroup.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float aspectSet = -1f;

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public Color backgroundColor { get; set; } = Color.black;
        public float aspect
        {
            get { return aspectSet > 0 ? aspectSet : (float)Screen.width / Screen.height; }
            set { aspectSet = value; }
        }
        public void ResetAspect() { aspectSet = -1f; }

        public static Camera main
        {
            get
            {
                foreach (var o in Engine.Live(typeof(Camera)))
                {
                    var c = (Camera)o;
                    if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        float HalfH { get { return orthographicSize; } }
        float HalfW { get { return orthographicSize * aspect; } }

        // Screen pixels (origin bottom left) to world; z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float x = (p.x / Screen.width * 2f - 1f) * HalfW;
            float y = (p.y / Screen.height * 2f - 1f) * HalfH;
            return c + transform.rotation * new Vector3(x, y, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3((l.x / HalfW + 1f) / 2f * Screen.width, (l.y / HalfH + 1f) / 2f * Screen.height, l.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z)); }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 s = WorldToScreenPoint(w);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
