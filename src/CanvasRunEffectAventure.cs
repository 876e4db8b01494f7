/*
 * Shows the run effects attached to an adventure as a read-only list, along with the combined
 * score multiplier they produce, before that adventure is started. Initialize fills a pool of
 * description rows, reusing rows from earlier calls and hiding any surplus, then recomputes the
 * multiplier from the rows left visible. The back-button manager owns closing: Initialize can
 * register ApplyClose, and OnClickNext pops the back entry before handing the stored adventure to
 * the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasRunEffectAventure : MonoBehaviour
{
    public Transform ContentParent;
    public GameObject RunDescriptionPrefab;
    public TMPro.TextMeshProUGUI MultiplierText;

    private AdventureInformation m_adventureInfo;
    private ChooseAdventureScene m_scene;

    private List<RunEffectDescriptionUI> m_effectDisplay = new List<RunEffectDescriptionUI>();

    public void Initialize(AdventureInformation adventure, bool registerBack = true)
    {
        if (registerBack)
        {
            BackbtnManager.Instance.RegisterBackAction(ApplyClose);
        }

        int i = 0;
        foreach (var runEffect in adventure.RunEffects)
        {
            // When there are more effects than pooled rows, a new row is created and made
            // non-interactable once here; reused rows keep that state from their creation.
            if (i >= m_effectDisplay.Count)
            {
                var ref_runUI = Instantiate(RunDescriptionPrefab, ContentParent).GetComponent<RunEffectDescriptionUI>();
                ref_runUI.Initialize(RunEffectManager.Instance.GetRunEffectDescription(runEffect));
                ref_runUI.SetInteractable(false);
                m_effectDisplay.Add(ref_runUI);
            }
            else
            {
                m_effectDisplay[i].Initialize(RunEffectManager.Instance.GetRunEffectDescription(runEffect));
                m_effectDisplay[i].gameObject.SetActive(true);
            }
            i++;
        }
        // Continues from the first unused index, so with 2 effects and 5 pooled rows, rows 2 to 4
        // are hidden.
        for (; i < m_effectDisplay.Count; i++)
        {
            m_effectDisplay[i].gameObject.SetActive(false);
        }

        UpdateRunEffectModifier();

        m_adventureInfo = adventure;
    }

    private void UpdateRunEffectModifier()
    {
        // Only visible rows count, so rows hidden above don't affect the result; a modifier of
        // 1.25 becomes 125 and takes the good colour.
        var multiplier = System.Math.Round(CanvasGameOver.CalculateRunEffectModifier(m_effectDisplay.FindAll(e => e.gameObject.activeSelf)) * 100);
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

    public void OnClickNext()
    {
        // Pops the back entry before leaving, so a later back press doesn't reach this canvas.
        BackbtnManager.Instance.DePopBackAction();
        ChooseAdventureScene.StartAdventure(m_adventureInfo);
    }

    public void Close()
    {
        BackbtnManager.Instance.OnBack();
    }

    public void ApplyClose()
    {
        gameObject.SetActive(false);
    }
}
