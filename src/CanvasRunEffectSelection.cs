/*
 * Lets the player toggle any unlocked run effect before a run and shows the resulting score
 * multiplier live. Initialize rebuilds the row list from scratch and gives each row a reference to
 * this canvas; AddRunEffect and RemoveRunEffect edit the chosen list and refresh the percentage
 * after each change. OnClickNext hands that list to the linked TeamBuildingScene, which
 * SetLinkedScene must supply before OnClickNext or ApplyClose run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasRunEffectSelection : MonoBehaviour
{
    public Transform ContentParent;
    public GameObject RunDescriptionPrefab;
    public TMPro.TextMeshProUGUI MultiplierText;

    private TeamBuildingScene m_scene;

    private List<RunEffectDescriptionUI> m_effectDisplay = new List<RunEffectDescriptionUI>();
    private List<int> m_runEffects = new List<int>();

    public void Initialize()
    {
        BackbtnManager.Instance.RegisterBackAction(ApplyClose);

        // Rows from a previous opening are destroyed rather than pooled, so each opening shows
        // exactly the current unlocked set.
        foreach (var effect in m_effectDisplay)
        {
            Destroy(effect.gameObject);
        }
        m_effectDisplay.Clear();

        foreach (int runEffectType in PlayerGameplay.Instance.RunEffectsUnlocked)
        {
            var ref_runUI = Instantiate(RunDescriptionPrefab, ContentParent).GetComponent<RunEffectDescriptionUI>();
            ref_runUI.SetLinkedScene(this);
            ref_runUI.Initialize(RunEffectManager.Instance.GetRunEffectDescription((RunEffectType)runEffectType));
            m_effectDisplay.Add(ref_runUI);
        }

        UpdateRunEffectModifier();
    }

    private void UpdateRunEffectModifier()
    {
        // The multiplier comes from the selected effect values, not from the rows shown; e.g. a
        // modifier of 0.9 rounds to 90 and takes the bad colour.
        var multiplier = System.Math.Round(CanvasGameOver.CalculateRunEffectModifier(m_runEffects) * 100);
        if (multiplier > 100)
        {
            MultiplierText.color = CanvasGameOver.ColorGoodModifier;
        }
        else if (multiplier < 100)
        {
            MultiplierText.color = CanvasGameOver.ColorBadModifier;
        }
        else
        {
            MultiplierText.color = CanvasGameOver.ColorNeutralModifier;
        }
        MultiplierText.text = multiplier.ToString() + "%";
    }

    /// <summary>
    /// A value already in the list is added again.
    /// </summary>
    public void AddRunEffect(int value)
    {
        m_runEffects.Add(value);
        UpdateRunEffectModifier();
    }

    public void RemoveRunEffect(int value)
    {
        // Removes a single occurrence; an absent value leaves both the list and the text
        // untouched.
        if (!m_runEffects.Contains(value))
            return;
        m_runEffects.Remove(value);
        UpdateRunEffectModifier();
    }

    public void SetLinkedScene(TeamBuildingScene scene)
    {
        m_scene = scene;
    }

    public void OnClickNext()
    {
        m_scene.SetRunEffects(m_runEffects);
        // Back now returns to the team-building scene, since this canvas hides itself on the next
        // line.
        BackbtnManager.Instance.RegisterBackAction(m_scene.ApplyBack);
        gameObject.SetActive(false);
    }

    public void Close()
    {
        BackbtnManager.Instance.OnBack();
    }

    public void ApplyClose()
    {
        m_scene.ApplyBack();
    }
}
