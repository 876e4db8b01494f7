using UnityEngine;

/// <summary>
/// Hands a leader's palette to the colour-swap material of the SpriteRenderer on the same object;
/// the material's _Color0, _Color1... replace the sprite's key colours.
/// </summary>
public class ColorSwapSprite : MonoBehaviour
{
    private Color[] m_colorsToReplace;

    public Color[] ColorsToReplace
    {
        get { return m_colorsToReplace; }
        set
        {
            m_colorsToReplace = value;
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer != null && spriteRenderer.material != null && value != null)
            {
                for (int i = 0; i < value.Length; i++)
                    spriteRenderer.material.SetColor("_Color" + i, value[i]);
            }
        }
    }
}
