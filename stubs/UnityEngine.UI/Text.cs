// Stand-in for Unity UI's legacy Text: a graphic that keeps its string (the start's screen listing reads it).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }
}
