// Stand-in for the UI Extensions library's VR input module: the cursor's place, the object it points at, and a submit that clicks it.
namespace UnityEngine.UI.Extensions
{
    public class VRInputModule : MonoBehaviour
    {
        public static Vector3 cursorPosition;
        public static GameObject targetObject;

        static VRInputModule()
        {
            Engine.OnReset += () =>
            {
                cursorPosition = Vector3.zero;
                targetObject = null;
            };
        }

        public static void PointerEnter(GameObject obj)
        {
            targetObject = obj;
        }

        public static void PointerExit(GameObject obj)
        {
            if (targetObject == obj)
            {
                targetObject = null;
            }
        }

        public static void PointerSubmit(GameObject obj)
        {
            Button button = obj.GetComponent<Button>();
            if (button != null)
            {
                button.onClick.Invoke();
            }
        }
    }
}
