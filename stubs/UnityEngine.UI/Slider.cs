// Stand-in for Unity UI's Slider: a selectable that keeps its value.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField] private float m_Value;

        public float value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }
}
