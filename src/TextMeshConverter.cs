using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a TextMesh Pro text through a plain UI text (for fonts TextMesh Pro cannot draw): the
/// plain text follows the source text each frame, and effects colour the plain text.
/// </summary>
public class TextMeshConverter : MonoBehaviour
{
    public TextMeshProUGUI TextMesh;
    public Text TextUnity;

    void LateUpdate()
    {
        if (TextMesh != null && TextUnity != null && TextUnity.text != TextMesh.text)
        {
            TextUnity.text = TextMesh.text;
        }
    }
}
