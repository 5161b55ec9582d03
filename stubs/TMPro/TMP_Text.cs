// Stand-in for TextMeshPro's TMP_Text, TextMeshProUGUI and TextMeshPro: a graphic that keeps its text and colours.
namespace TMPro
{
    using UnityEngine;
    using UnityEngine.UI;

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private Color32 m_faceColor = new Color32(255, 255, 255, 255);

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public virtual Color32 faceColor
        {
            get { return m_faceColor; }
            set { m_faceColor = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
