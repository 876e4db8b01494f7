/*
 * Displays one team composition as a clickable card, with one class icon per class and a
 * translated name, and reports clicks to the callback given in Initialize, passing the composition
 * and this card's transform; Initialize must run before Click.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CompositionUI : MonoBehaviour
{
    public UnityEngine.UI.Image Background;
    public UnityEngine.UI.Image[] ClassesSprites;
    public TMPro.TextMeshProUGUI TextName;

    protected CompositionInformation m_composition;
    private Action<CompositionInformation, Transform> m_actionClick;

    public virtual void Initialize(Action<CompositionInformation, Transform> actionClick, CompositionInformation infos)
    {
        m_actionClick = actionClick;
        m_composition = infos;
        // ClassesSprites needs at least as many slots as the composition has classes; any extra
        // slots keep their previous sprite.
        for (int i = 0; i < infos.Classes.Length; i++)
        {
            ClassesSprites[i].sprite = HeroInformations.Instance.GetDefaultSprite(infos.Classes[i]);
        }
        TranslationBase.SetText(TextName, "COMPOSITION_" + infos.ID);
    }

    public virtual void Click()
    {
        m_actionClick.Invoke(m_composition, transform);
    }
}
