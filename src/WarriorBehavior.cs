/*
 * Handles the warrior, whose spell puts a damage-absorbing shield on its case, with the strength
 * scaled by unit count. One-cast leader flags either shield three cases of the warrior's row or
 * make a stronger golden shield. The first and third capacities heal the group.
 */
using UnityEngine;

internal class WarriorBehavior : BaseClassBehavior {
    bool m_rowShield;
    bool m_buffShield;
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

        // The row shield takes precedence over the buff shield. Both flags are cleared after the
        // cast, so each lasts for one spell.
        if (m_rowShield)
        {
            for(int i = 0; i < 3; i+=1)
            {
                // Shields columns 0 to 2 of the group's row at normal strength. Any case that
                // GetCaseAt returns as null is skipped inside CreateShield.
                BoardCase boardCase = MainGameplay.Instance.Board.GetCaseAt(i, group.GetCase().Y);
                CreateShield(boardCase, group, 1);
            }
        }
        else if (m_buffShield)
        {
            CreateShield(group.GetCase(), group, MainGameplay.Instance.Datas.WarriorShieldValueMul, true);
        }
        else
            CreateShield(group.GetCase(), group);

        m_rowShield = false;
        m_buffShield = false;
    }

    /// <summary>
    /// Heals by base[i] + perUnit[i] × UnitsCount; with 5, 2 and 3 units that is 11.
    /// </summary>
    private void HealOnSpell(HeroGroupView group, int dataIndex)
    {
        group.Heal(MainGameplay.Instance.Datas.WarriorHealBaseValue[dataIndex] + (MainGameplay.Instance.Datas.WarriorHealOnSpellPerUnit[dataIndex] * group.UnitsCount));
    }

    /// <summary>
    /// Returns without effect on a null case. Absorbed damage is perUnit × UnitsCount × mul, so 10
    /// × 3 × 1.5 = 45. The golden prefab is used when leader is true, and the object is registered
    /// with the current event.
    /// </summary>
    public static void CreateShield(BoardCase boardCase, HeroGroupView group, float mul = 1, bool leader = false)
    {
        if (boardCase == null)
            return;
        GameObject prefab = null;
        if (leader)
        {
            prefab = ResourcesManager.Instance.GetResource(ResourcesCollection.Fight, ResourcesFight.ShieldSpellGolden);
        }
        else
        {
            prefab = ResourcesManager.Instance.GetResource(ResourcesCollection.Fight, ResourcesFight.ShieldSpell);
        }
        GameObject spellGO = GameObject.Instantiate(prefab);
        spellGO.transform.position = boardCase.transform.position;
        ShieldSpell shieldSpell = spellGO.GetComponent<ShieldSpell>();
        shieldSpell.DamageCount = MainGameplay.Instance.Datas.WarriorSpellShieldValuePerUnit * group.UnitsCount * mul;
        shieldSpell.SetCase(boardCase);
        boardCase.SetShield(shieldSpell);
        MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(spellGO);
    }

    internal override void AddEffect(CapacityType value, HeroGroupView group)
    {
        switch (value)
        {
            case CapacityType.BaseLeaderFirstCapacity:
                HealOnSpell(group, 0);
                break;
            case CapacityType.BaseLeaderSecondCapacity:
                m_buffShield = true;
                break;
            case CapacityType.BaseLeaderThirdCapacity:
                HealOnSpell(group, 1);
                break;
            case CapacityType.BaseLeaderFourthCapacity:
                m_rowShield = true;
                break;
        }
    }
}
