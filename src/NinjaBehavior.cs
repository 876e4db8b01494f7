/*
 * Handles the ninja, whose spell hides its group in smoke for NinjaSpellDuration. During that time
 * units are tinted translucent black, attacks can be avoided, damage is refused and mana does not
 * regenerate. Update counts the duration down and StopSpell restores the group, and EndFight calls
 * StopSpell early if the spell is still running. Leader capacities heal the group, add a one-cast
 * life steal, or spread the smoke to the groups beside the ninja.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class NinjaBehavior : BaseClassBehavior {
    /// <summary>
    /// Remaining spell time in seconds; null means the spell is not active.
    /// </summary>
    private float? m_spellDuration;
    private bool m_lifeSteal;
    private bool m_bigSmokeBomb;
    /// <summary>
    /// Number of life-steal increments added since the last StopSpell, so that StopSpell can take
    /// exactly that many back off VampyrismValue.
    /// </summary>
    private int m_lifeStealAdded;

    /// <summary>
    /// Neighbour groups smoked by BigSmokeSpell, kept so that BigSmokeBomb can restore them
    /// afterwards.
    /// </summary>
    private List<HeroGroupView> m_heroGroups = new List<HeroGroupView>();
    public override bool CanUseSpellAfterFight()
    {
        return true;
    }

    internal override bool IsRange()
    {
        return false;
    }

    public override void LaunchSpell(HeroGroupView group)
    {
        if (LeaderCapacity != null)
            LeaderCapacity.ApplyLeaderSpellEffect(group);

        GameObject fx = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.FX_NinjaSmoke);
        fx.transform.position = group.GetCase().transform.position;
        foreach (HeroView unit in group.Units)
        {
            unit.SpriteRenderer.color = new Color(0, 0, 0, 0.3f);
        }
        group.CanAvoidAttack = true;
        m_spellDuration = MainGameplay.Instance.Datas.NinjaSpellDuration;
        // The big smoke bomb takes precedence, so life steal is neither added nor consumed on a
        // cast that spreads smoke. The life-steal flag is cleared after one use.
        if (m_bigSmokeBomb)
            BigSmokeSpell(group);
        else if (m_lifeSteal)
        {
            group.VampyrismValue += MainGameplay.Instance.Datas.NinjaLifeStealOnAttack;
            m_lifeSteal = false;
            m_lifeStealAdded += 1;
        }
    }

    /// <summary>
    /// Loops over i = -1 and 1, which are the cases directly left and right on the same row. Cases
    /// off the board are skipped, as are cases with no group.
    /// </summary>
    internal void BigSmokeSpell(HeroGroupView group)
    {
        for(int i = -1; i < 2; i++)
        {
            if (i == 0)
                continue;
            BoardCase boardCase = MainGameplay.Instance.Board.GetCaseAt(group.GetCase().X + i, group.GetCase().Y);
            if (boardCase == null)
                continue;
            if (boardCase.CurrentGroup != null)
            {
                GameObject fx = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.FX_NinjaSmoke);
                fx.transform.position = boardCase.transform.position;
                foreach (HeroView unit in boardCase.CurrentGroup.Units)
                {
                    unit.SpriteRenderer.color = new Color(0, 0, 0, 0.3f);
                }
                boardCase.CurrentGroup.CanAvoidAttack = true;
                m_heroGroups.Add(boardCase.CurrentGroup);
            }
        }
        MainGameplay.Instance.StartCoroutine(BigSmokeBomb());
    }

    /// <summary>
    /// Restores the neighbours on its own timer of NinjaSpellDuration, separate from the ninja
    /// group's Update countdown.
    /// </summary>
    IEnumerator BigSmokeBomb()
    {
        yield return new WaitForSeconds(MainGameplay.Instance.Datas.NinjaSpellDuration);
        foreach(HeroGroupView group in m_heroGroups)
        {
            foreach(HeroView unit in group.Units)
            {
                unit.SpriteRenderer.color = new Color(0, 0, 0, 1f);
            }
            group.CanAvoidAttack = false;
        }
        m_heroGroups.Clear();
    }

    internal override bool CanTakeDamage(HeroGroupView group)
    {
        return !m_spellDuration.HasValue;
    }

    private void StopSpell(HeroGroupView group)
    {
        m_spellDuration = null;
        foreach (HeroView unit in group.Units)
        {
            unit.SpriteRenderer.color = new Color(0, 0, 0, 1f);
        }
        group.CanAvoidAttack = false;
        for(int i = 0; i < m_lifeStealAdded; i += 1)
            group.VampyrismValue -= MainGameplay.Instance.Datas.NinjaLifeStealOnAttack;
        m_lifeStealAdded = 0;
    }

    internal override void Update(HeroGroupView group)
    {
        if(m_spellDuration.HasValue)
        {
            m_spellDuration -= Time.deltaTime;
            // StopSpell sets the duration to null, so it runs only once per cast.
            if (m_spellDuration.HasValue && m_spellDuration <= 0)
            {
                StopSpell(group);
            }
        }
    }

    internal override bool CanRegenMana()
    {
        return !m_spellDuration.HasValue;
    }

    internal override void EndFight(HeroGroupView group)
    {
        if(m_spellDuration.HasValue)
        {
            StopSpell(group);
        }
    }

    private void Heal(HeroGroupView group, int dataIndex)
    {
        group.Heal(MainGameplay.Instance.Datas.NinjaHealOnSpell[dataIndex]);
    }

    internal override void AddEffect(CapacityType value, HeroGroupView group)
    {
        switch (value)
        {
            case CapacityType.BaseLeaderFirstCapacity:
                Heal(group, 0);
                break;
            case CapacityType.BaseLeaderSecondCapacity:
                m_lifeSteal = true;
                break;
            case CapacityType.BaseLeaderThirdCapacity:
                Heal(group, 1);
                break;
            case CapacityType.BaseLeaderFourthCapacity:
                m_bigSmokeBomb = true;
                break;
        }
    }
}
