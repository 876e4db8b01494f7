/*
 * Handles the vampyr, whose spell runs as a coroutine. It bites allied units, briefly stops the
 * vampyr from moving, then fires a projectile whose damage grows with the number of units bitten.
 * Leader capacities set one-cast flags that halve the ally damage, switch to a stronger per-unit
 * formula, or turn part of the projectile damage into healing for the vampyr's group. SpellRoutine
 * clears all three flags at the end of each cast.
 */
using System;
using System.Collections;
using UnityEngine;

internal class VampyrBehavior : BaseClassBehavior {
    bool m_alliesDamageReduced;
    bool m_moreDamageFormula;
    bool m_lifeStealOnSpell;
    int m_lifeStealOnSpellDataIndex;

    /// <summary>
    /// Set to false for 0.2 s after allies are bitten; CanMove returns it.
    /// </summary>
    bool m_canMove = true;

    public override void LaunchSpell(HeroGroupView groupVampyr)
    {
        MainGameplay.Instance.StartCoroutine(SpellRoutine(groupVampyr));
    }

    /// <summary>
    /// The leader effect is applied first so that any flags it sets take effect in this same cast.
    /// </summary>
    internal IEnumerator SpellRoutine(HeroGroupView groupVampyr)
    {
        if (LeaderCapacity != null)
            LeaderCapacity.ApplyLeaderSpellEffect(groupVampyr);
        float damageToAlly = MainGameplay.Instance.Datas.VampyrSpellAllyDamage;
        if (m_alliesDamageReduced)
            damageToAlly /= 2;

        int damageByUnit = MainGameplay.Instance.Datas.VampyrSpellDamageByUnitsMul;
        if (m_moreDamageFormula)
            damageByUnit = MainGameplay.Instance.Datas.VampyrFormulaBetterDamageByUnits;

        int allyUnitsDamaged = 0;
        bool groupHit = false;
        foreach (HeroGroupView group in MainGameplay.Instance.PlayerGroups)
        {
            groupHit = false;
            foreach (HeroView hero in group.Units)
            {
                // A unit counts if its life is above the unhalved VampyrSpellAllyDamage, or if its
                // group is an invocation. With a leader, the vampyr's own group still counts but
                // takes no damage.
                if (hero.Life > MainGameplay.Instance.Datas.VampyrSpellAllyDamage || group.IsInvocation)
                {
                    if (LeaderCapacity == null || group != groupVampyr)
                    {
                        hero.Hit(damageToAlly, HitType.Ally, false);
                    }
                    allyUnitsDamaged++;
                    groupHit = true;
                }
            }
            if (groupHit)
            {
                GameObject fx = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.FX_VampireBite);
                fx.transform.SetParent(group.GetUnit(0).transform, false);
            }
        }
        if (allyUnitsDamaged > 0)
        {
            m_canMove = false;
            yield return new WaitForSeconds(0.2f);
            m_canMove = true;
        }

        GameObject prefab = ResourcesManager.Instance.GetResource(ResourcesCollection.Fight, ResourcesFight.SpellVampire);
        GameObject bulletGo = GameObject.Instantiate(prefab);
        bulletGo.transform.position = groupVampyr.GetCase().transform.position;
        // bullet avec offset
        BulletTarget bullet = bulletGo.GetComponent<BulletTarget>();
        // With base 10, min mul 2, 3 vampyr units, 1 per unit and 4 allies bitten: 10 + (2 + 3 ×
        // 1) × 4 = 30.
        bullet.Damage = MainGameplay.Instance.Datas.VampyrSpellBaseDamage + ((MainGameplay.Instance.Datas.VampyrSpellMinDamageMul + (groupVampyr.UnitsCount * damageByUnit)) * allyUnitsDamaged);
        bullet.Target = groupVampyr.GetTarget();
        bullet.transform.position = groupVampyr.GetCase().transform.position;
        bullet.Offset = UnityEngine.Random.insideUnitCircle * 0.3f;
        if (m_lifeStealOnSpell)
        {
            // Self-heal is a percentage of the projectile damage minus the ally damage already
            // taken. For example, 30 × 20% − 5 = 1.
            float health = (bullet.Damage * (MainGameplay.Instance.Datas.VampyrSelfHealPercent[m_lifeStealOnSpellDataIndex] / 100f)) - damageToAlly;
            // The magnitude is rounded down and the sign kept, so a net loss damages the group
            // and a net gain heals it.
            health = Mathf.Sign(health) * Mathf.Floor(Mathf.Abs(health));
            if (health < 0)
            {
                foreach (HeroView unitView in groupVampyr.Units)
                {
                    // A net loss spares units at or below the ally-damage threshold.
                    if (unitView.Life > MainGameplay.Instance.Datas.VampyrSpellAllyDamage)
                    {
                        unitView.Hit(-health, HitType.FightNormal, true);
                    }
                }
            }
            else
            {
                groupVampyr.Heal(health);
            }
            

        }

        m_alliesDamageReduced = false;
        m_moreDamageFormula = false;
        m_lifeStealOnSpell = false;
    }

    internal override bool CanMove()
    {
        return m_canMove;
    }

    internal override GameObject GetAttackPrefab()
    {
        return ResourcesManager.Instance.GetResource(ResourcesCollection.Fight, ResourcesFight.AttackVampyr);
    }

    /// <summary>
    /// Always allowed while the tutorial pauses the game; otherwise a target must exist and be
    /// attackable.
    /// </summary>
    internal override bool CanLaunchSpell(HeroGroupView group)
    {
        return TutorialManager.IsGamePaused() || (group.GetTarget() != null && group.GetTarget().Attackable);
    }

    internal override void AddEffect(CapacityType value, HeroGroupView group)
    {
        switch (value)
        {
            case CapacityType.BaseLeaderFirstCapacity:
                m_lifeStealOnSpell = true;
                m_lifeStealOnSpellDataIndex = 0;
                break;
            case CapacityType.BaseLeaderSecondCapacity:
                m_alliesDamageReduced = true;
                break;
            case CapacityType.BaseLeaderThirdCapacity:
                m_lifeStealOnSpell = true;
                m_lifeStealOnSpellDataIndex = 1;
                break;
            case CapacityType.BaseLeaderFourthCapacity:
                m_moreDamageFormula = true;
                break;
        }
    }
}
