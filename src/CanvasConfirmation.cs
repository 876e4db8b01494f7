/*
 * Drives a modal panel in one of two layouts. Initialize shows Yes and No buttons, and
 * InitializeOk shows a single Return button. Each setup activates the panel with a sound,
 * translates the labels and description, and clears old click listeners. It then wires every
 * button first to Hide, which destroys the panel, and then to the optional caller action.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class CanvasConfirmation : MonoBehaviour {
    public TextMeshProUGUI Description;
    public UnityEngine.UI.Button YesButton;
    public TextMeshProUGUI YesText;
    public UnityEngine.UI.Button NoButton;
    public TextMeshProUGUI NoText;
    public UnityEngine.UI.Button OkButton;
    public TextMeshProUGUI OkText;
    public TextMeshProUGUI AdditionalText;

    public void Initialize(string description, UnityAction yesAction, UnityAction noAction) {
        Show();
        YesButton.gameObject.SetActive(true);
        NoButton.gameObject.SetActive(true);
        if (OkButton != null) {
            OkButton.gameObject.SetActive(false);
        }
        // Clearing listeners before adding them keeps a panel that is set up twice from also
        // firing the earlier callbacks.
        YesButton.onClick.RemoveAllListeners();
        NoButton.onClick.RemoveAllListeners();
        TranslationBase.SetText(YesText, "YES");
        TranslationBase.SetText(NoText, "NO");
        TranslationBase.SetText(Description, description);
        // Hide is registered before the caller's action, so it is invoked first. Unity defers the
        // destroy to the end of the frame, so the action still runs.
        YesButton.onClick.AddListener(Hide);
        NoButton.onClick.AddListener(Hide);
        if (yesAction != null) {
            YesButton.onClick.AddListener(yesAction);
        }
        if (noAction != null) {
            NoButton.onClick.AddListener(noAction);
        }
    }
    /// <summary>
    /// The text goes in as already translated, unlike the description and button labels, which pass
    /// through translation.
    /// </summary>
    public void SetAdditionalText(string text) {
        TranslationBase.SetTextAlreadyTranslated(AdditionalText, text);
    }

    public void InitializeOk(string description, UnityAction okAction) {
        Show();
        YesButton.gameObject.SetActive(false);
        NoButton.gameObject.SetActive(false);
        OkButton.gameObject.SetActive(true);
        TranslationBase.SetText(Description, description);
        TranslationBase.SetText(OkText, "RETURN");
        OkButton.onClick.RemoveAllListeners();
        NoButton.onClick.RemoveAllListeners();
        OkButton.onClick.AddListener(Hide);
        if (okAction != null) {
            OkButton.onClick.AddListener(okAction);
        }
    }

    public void Show() {
        gameObject.SetActive(true);
        SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_TextBox_slide_01");
    }
    /// <summary>
    /// Destroys the whole panel instead of deactivating it, so each instance serves one prompt
    /// only.
    /// </summary>
    public void Hide() {
        Destroy(gameObject);
    }
}
