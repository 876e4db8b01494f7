using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The potion button of a fight: each potion heals every group; a fight starts with
/// MainGameplay.PotionCount of them (benedictions and curses change that count).
/// </summary>
public class InGameBonus : MonoBehaviour
{
    public Button ButtonPotion;
    public TextMeshProUGUI TextCount;
    public float HealValue = 30f;

    int m_remaining;
    bool m_forceDisabled;

    public void StartFight(int potionCount)
    {
        m_forceDisabled = false;
        m_remaining = potionCount;
        Refresh();
    }

    public void StopFight()
    {
        m_remaining = 0;
        Refresh();
    }

    /// <summary>
    /// No potion for the rest of this fight (tutorial).
    /// </summary>
    public void ForceDisable()
    {
        m_forceDisabled = true;
        Refresh();
    }

    public void ClickPotion()
    {
        if (m_forceDisabled || m_remaining <= 0 || TutorialManager.IsGamePaused())
        {
            return;
        }

        m_remaining--;
        SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Button_clickOn_01");

        foreach (HeroGroupView group in MainGameplay.Instance.PlayerGroups)
        {
            group.Heal(HealValue);
        }

        Refresh();
    }

    void Refresh()
    {
        bool usable = !m_forceDisabled && m_remaining > 0;
        ButtonPotion.gameObject.SetActive(usable);
        TextCount.text = m_remaining.ToString();
    }
}
