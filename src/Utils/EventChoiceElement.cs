using Assets.Scripts.GameScreen;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Utils
{
    /// <summary>
    /// A text followed by up to two images, as shown on an event button (title, consequence or
    /// result); the first image is raised by the description's offset. It keeps the description it
    /// shows so another element can copy it.
    /// </summary>
    public class EventChoiceElement : MonoBehaviour
    {
        public TextMeshProUGUI Text;
        public Image Image0;
        public Image Image1;
    
        private ChoiceElementDescription m_element = new ChoiceElementDescription(string.Empty);
        private float m_baseY;
        private bool m_baseYSet;

        public void SetElement(string text, Sprite sprite = null)
        {
            SetElement(new ChoiceElementDescription(text, sprite));
        }

        public void SetElement(ChoiceElementDescription element)
        {
            m_element = element;
            gameObject.SetActive(true);
            TranslationBase.SetTextAlreadyTranslated(Text, element.Text);
            SetImage(Image0, element.Sprite0, element.Sprite0Scale);
            SetImage(Image1, element.Sprite1, element.Sprite1Scale);

            if (!m_baseYSet)
            {
                m_baseY = Image0.transform.localPosition.y;
                m_baseYSet = true;
            }
            Image0.transform.SetLocalY(m_baseY + element.YOffset);
        }

        public ChoiceElementDescription GetElement()
        {
            return m_element;
        }

        public void SetTextColor(Color color)
        {
            Text.color = color;
        }

        /// <summary>
        /// The first image, placed right after the text.
        /// </summary>
        public Transform GetSpriteNextToText()
        {
            return Image0.transform;
        }

        private void SetImage(Image image, Sprite sprite, float scale)
        {
            image.gameObject.SetActive(sprite != null);
            if (sprite == null)
                return;
            image.sprite = sprite;
            image.transform.localScale = Vector3.one * scale;
        }
    }
}
