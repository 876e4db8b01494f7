/*
 * Shows one run effect as a selectable card and reports selection changes to a
 * CanvasRunEffectSelection. Initialize fills the name, every description label and the gem
 * modifier text. SetLinkedScene must be called before the first click, because Select and Deselect
 * call into that canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RunEffectDescriptionUI : MonoBehaviour
{
    public GameObject Selected;
    public TextMeshProUGUI TextName;
    public TextMeshProUGUI[] TextDesc;
    public TextMeshProUGUI TextGems;
    public Button Button;

    public GameObject Selection;
    public GameObject NoSelectionVisual;

    bool m_selected = false;

    CanvasRunEffectSelection m_runEffectSelectionCanvas;
    RunEffectDescription m_runEffectDescription;
    
    public RunEffectDescription Description { get { return m_runEffectDescription; } }

    public void Initialize(RunEffectDescription description)
    {
        if (TextName != null)
            TranslationBase.SetText(TextName, description.NameKey);

        for (int i = 0; i < TextDesc.Length; i++)
            TranslationBase.SetText(TextDesc[i], description.DescKey);

        // A modifier of at least 1 is shown as a bonus in the good-modifier color, with 1.5 giving
        // +50%. Below 1 it is shown as a multiplier in the bad-modifier color, with 0.5 giving
        // x50%.
        if (description.GemModifier >= 1)
        {
            TranslationBase.SetTextAlreadyTranslated(TextGems, "+" + (description.GemModifier - 1) * 100 + "%");
            TextGems.color = CanvasGameOver.ColorGoodModifier;
        }
        else
        {
            TranslationBase.SetTextAlreadyTranslated(TextGems, "x" + (description.GemModifier) * 100 + "%");
            TextGems.color = CanvasGameOver.ColorBadModifier;
        }

        m_runEffectDescription = description;
    }

    public void SetInteractable(bool state)
    {
        Button.interactable = state;

        // Disabling hides the selection frame and shows the no-selection visual; enabling only
        // restores clicks and leaves the visuals as they are.
        if (!state)
        {
            Selection.SetActive(false);
            NoSelectionVisual.SetActive(true);
        }
    }

    public void SetLinkedScene(CanvasRunEffectSelection scene)
    {
        m_runEffectSelectionCanvas = scene;
    }

    /// <summary>
    /// m_selected changes only here, after the call, so calling Select or Deselect directly leaves
    /// it unchanged.
    /// </summary>
    public void OnClick()
    {
        if (m_selected)
            Deselect();
        else
            Select();

        m_selected = !m_selected;
    }

    public void Select()
    {
        m_runEffectSelectionCanvas.AddRunEffect((int)m_runEffectDescription.Type);
        Selected.SetActive(true);
    }

    public void Deselect()
    {
        m_runEffectSelectionCanvas.RemoveRunEffect((int)m_runEffectDescription.Type);
        Selected.SetActive(false);
    }

}
