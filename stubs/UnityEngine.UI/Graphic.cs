// Stand-in for Unity UI's Graphic and MaskableGraphic: a colour on a RectTransform whose mesh is built by OnPopulateMesh.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        // Stand-in for the canvas rebuild: a fresh VertexHelper filled by OnPopulateMesh.
        public VertexHelper PopulateMesh()
        {
            VertexHelper vh = new VertexHelper();
            OnPopulateMesh(vh);
            return vh;
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
