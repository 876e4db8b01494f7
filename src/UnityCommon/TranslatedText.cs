using TMPro;
using UnityEngine;

namespace UnityCommon
{
    /// <summary>
    /// Shows the translation of its key in the text beside it; a parameter's values replace
    /// "{name}" in the translation.
    /// </summary>
    public class TranslatedText : MonoBehaviour
    {
        public string Key;
        public TextMeshProUGUI Text;

        private string m_parameterName;
        private string[] m_parameterValues;

        private void OnEnable()
        {
            Refresh();
        }

        public void SetTextParameter(string parameterName, string[] values)
        {
            m_parameterName = parameterName;
            m_parameterValues = values;
            Refresh();
        }

        private void Refresh()
        {
            string text = TranslationBase.Instance.GetTranslationFor(Key);
            if (m_parameterName != null)
            {
                text = text.Replace("{" + m_parameterName + "}", string.Join(" ", m_parameterValues));
            }
            Text.text = text;
        }
    }
}
