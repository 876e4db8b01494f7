using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// The banner announcing a benediction or a curse: its name and the number of fights it lasts,
/// shown for a moment.
/// </summary>
public class BenedictionUI : MonoBehaviour
{
    public GameObject Panel;
    public TextMeshProUGUI TextName;
    public TextMeshProUGUI TextRemaining;
    public float ShowDuration = 2f;

    public IEnumerator Show(int remainingFight, int type)
    {
        TranslationBase.SetText(TextName, string.Format("EVENT_SPECIALEFFECT_{0}", type));
        TranslationBase.SetTextAlreadyTranslated(TextRemaining, remainingFight.ToString());
        Panel.SetActive(true);
        yield return new WaitForSeconds(ShowDuration);
        Panel.SetActive(false);
    }
}
