// Stand-in for TextMesh Pro's TMP_Text, TextMeshProUGUI and TMP_TextInfo: hold the text; nothing is drawn.
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_TextInfo
    {
        public int characterCount;
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        private static readonly Regex Tag = new Regex("<[^<>]+>");

        [SerializeField] protected string m_text = string.Empty;
        private int m_maxVisibleCharacters = 99999;

        public virtual string text
        {
            get => m_text;
            set => m_text = value ?? string.Empty;
        }

        public int maxVisibleCharacters { get => m_maxVisibleCharacters; set => m_maxVisibleCharacters = value; }

        public float fontSize { get; set; } = 36f;

        // Made from the current text whenever it is read (the stand-in has no separate mesh pass).
        public TMP_TextInfo textInfo => new TMP_TextInfo { characterCount = CountCharacters(m_text) };

        public void SetText(string sourceText) => text = sourceText;

        public void SetText(StringBuilder sourceText) => text = sourceText?.ToString();

        public void ForceMeshUpdate()
        {
        }

        // Visible characters: rich-text tags count for nothing, except <sprite ...> and <br> that are one character each.
        private static int CountCharacters(string s)
        {
            int count = 0, last = 0;
            foreach (Match m in Tag.Matches(s))
            {
                count += m.Index - last;
                last = m.Index + m.Length;
                string tag = m.Value.ToLowerInvariant();
                if (tag.StartsWith("<sprite") || tag == "<br>") count++;
            }
            return count + s.Length - last;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
