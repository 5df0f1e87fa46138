// Stand-in for TextMesh Pro's text components (TMP_Text, TextMeshProUGUI, TextMeshPro): they hold
// their text (rich-text tags kept as written) and colour; nothing is drawn. Not TextMesh Pro's code.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
    }

    /// <summary>Text on a canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>Text in the world (on dice, data items).</summary>
    public class TextMeshPro : TMP_Text { }
}
