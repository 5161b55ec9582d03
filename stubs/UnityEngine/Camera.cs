// Stand-in for Unity's Camera (orthographic, screen/world conversion), Canvas and CanvasGroup.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float aspectSet = -1f;

        /// <summary>
        /// True by default here, unlike Unity, where a new camera is perspective.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float aspect
        {
            get { return aspectSet > 0 ? aspectSet : (float)Screen.width / Screen.height; }
            set { aspectSet = value; }
        }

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
            // Always maps orthographically, even when orthographic is false, whereas Unity
            // projects through the perspective frustum then.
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

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
