// Stand-in for TextMeshPro's TMPro.TMP_InputField: a text that raises onValueChanged when it changes.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TMP_InputField : MonoBehaviour
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        protected string m_Text = "";

        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? "";
                if (m_Text == newText)
                {
                    return;
                }
                // Kept whole: TextMeshPro also enforces its character limit and content type here,
                // and this stub has neither.
                m_Text = newText;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }
    }
}
