// Stand-in for TextMeshPro's TMPro.TMP_Text, TextMeshProUGUI and VertexGradient: text and colours are kept, nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Only topLeft and bottomLeft exist here. TextMeshPro's VertexGradient also has topRight and
    /// bottomRight.
    /// </summary>
    [Serializable]
    public struct VertexGradient
    {
        public Color topLeft;
        public Color bottomLeft;

        public VertexGradient(Color color)
        {
            topLeft = color;
            bottomLeft = color;
        }
    }

    public abstract class TMP_Text : Graphic
    {
        [SerializeField]
        protected string m_text = "";

        [SerializeField]
        protected Color m_fontColor = Color.white;

        [SerializeField]
        protected VertexGradient m_fontColorGradient = new VertexGradient(Color.white);

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public override Color color
        {
            get { return m_fontColor; }
            set { m_fontColor = value; }
        }

        public VertexGradient colorGradient
        {
            get { return m_fontColorGradient; }
            set { m_fontColorGradient = value; }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
