/*
 * Sets the linked translated text's "param" parameter to a randomly picked name.
 */
using UnityCommon;
using UnityEngine;

public class ChangeText : MonoBehaviour
{
    public TranslatedText LocalisedText;

    public void ChangeTextParams() {
        // Each name has roughly even odds; a value of exactly 0.5 picks "Endive".
        var pickedText = Random.value > 0.5f ? "Bill" : "Endive";
        
        LocalisedText.SetTextParameter ("param", new string[] { pickedText });
    }
}
