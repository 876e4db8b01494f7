/*
 * Shows whether the daily reward can be claimed, and registers itself with DailyRewardManager as
 * its Display while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DailyRewardDisplay : MonoBehaviour
{
    public TextMeshProUGUI TextTimer;
    public Image Icon;
    public Button DailyButton;
    public Transform GemAnimTarget;

    private const string m_zeroPadding = "D2";

    public void OnEnable()
    {
        // The registration is cleared in OnDisable, so only an enabled display is referenced.
        DailyRewardManager.Instance.Display = this;

        if (DailyRewardManager.Instance.IsAvailable)
        {
            SetDailyToAvailable();
        }
        else
        {
            SetDailyToUnAvailable();
            // Only the unavailable state shows the countdown.
            UpdateCountdown(DailyRewardManager.Instance.TimeLeftString);
        }
    }

    public void OnDisable()
    {
        DailyRewardManager.Instance.Display = null;
    }

    public void UpdateCountdown(string timeLeft)
    {
        // The time string is shown as given, not looked up as a translation key.
        TranslationBase.SetTextAlreadyTranslated(TextTimer, timeLeft);
    }

    public void SetDailyToAvailable()
    {
        DailyButton.interactable = true;
        Icon.color = Color.white;
        TranslationBase.SetText(TextTimer, "DAILY_AVAILABLE");
    }

    public void SetDailyToUnAvailable()
    {
        DailyButton.interactable = false;
        Icon.color = Color.gray;
    }
}
