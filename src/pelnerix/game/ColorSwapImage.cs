using UnityEngine;
using UnityEngine.UI;

namespace pelnerix.game
{
    /// <summary>
    /// Hands a leader's palette to the colour-swap material of the Image on the same object; the
    /// material's _Color0, _Color1... replace the sprite's key colours.
    /// </summary>
    public class ColorSwapImage : MonoBehaviour
    {
        private Color[] m_colorsToReplace;

        public Color[] ColorsToReplace
        {
            get { return m_colorsToReplace; }
            set
            {
                m_colorsToReplace = value;
                Image image = GetComponent<Image>();
                if (image != null && image.material != null && value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                        image.material.SetColor("_Color" + i, value[i]);
                }
            }
        }
    }
}
