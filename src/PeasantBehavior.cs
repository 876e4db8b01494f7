using System.Collections;
using UnityEngine;

/// <summary>
/// Handles the peasant, whose spell and fourth leader capacity add a Peasant unit while fewer than
/// HeroPerClassMax exist. The first or third capacity makes each lost unit trigger a timed damage
/// multiplier that GetDamage applies on top of the base damage. The second capacity heals the group
/// for 999.
/// </summary>
internal class PeasantBehavior : BaseClassBehavior {
    private bool m_damageMulOnLoseUnit;
    /// <summary>
    /// Factor applied in GetDamage: 1 normally, raised for PeasantBuffTime seconds after a unit is
    /// lost.
    /// </summary>
    private float m_damageMultiplier = 1;
    /// <summary>
    /// Selects which PeasantBuffTime entry sets the buff length: 0 for the first capacity, 1 for
    /// the third.
    /// </summary>
    private int m_damageMulTimeDataIndex;
    public override bool CanUseSpellAfterFight()
    {
        return true;
    }

    internal override bool IsRange()
    {
        return false;
    }

    Coroutine attackBuffRoutine;
    internal override void UnitLost(HeroGroupView group)
    {
        if(m_damageMulOnLoseUnit)
        {
            // A PeasantBuffValue of 50 gives a multiplier of 1.5. The running timer is stopped
            // first so that it cannot reset the multiplier in the middle of the new buff.
            m_damageMultiplier = 1 + (MainGameplay.Instance.Datas.PeasantBuffValue / 100f);
            if (attackBuffRoutine != null)
                MainGameplay.Instance.StopCoroutine(attackBuffRoutine);
            attackBuffRoutine = MainGameplay.Instance.StartCoroutine(AttackBuffTimer(group));
        }
    }

    /// <summary>
    /// The effect object is destroyed after the same time the coroutine waits, so the visual and
    /// the damage bonus end together. Afterwards the units are set back to black.
    /// </summary>
    IEnumerator AttackBuffTimer(HeroGroupView group)
    {
        if (group == null)
            yield break;
        BuffFollowEffect fx = ResourcesManager.Instance.Instantiate<BuffFollowEffect>(ResourcesCollection.Fight, ResourcesFight.BoostDamage);
        fx.Apply(group);
        GameObject.Destroy(fx.gameObject,MainGameplay.Instance.Datas.PeasantBuffTime[m_damageMulTimeDataIndex]);

        foreach (HeroView unit in group.Units)
        {
            unit.ActorView.PlayAction("Ulti", false);
            unit.SpriteRenderer.color = new Color(0.2f, 0, 0);
        }
        yield return new WaitForSeconds(MainGameplay.Instance.Datas.PeasantBuffTime[m_damageMulTimeDataIndex]);
        m_damageMultiplier = 1;
        foreach (HeroView unit in group.Units)
        {
            unit.SpriteRenderer.color = Color.black;
        }
    }

    public override void LaunchSpell(HeroGroupView group)
    {
        AddHeroToGroup();

        if (LeaderCapacity != null)
            LeaderCapacity.ApplyLeaderSpellEffect(group);
    }

    internal override void AddEffect(CapacityType value, HeroGroupView group)
    {
        switch (value)
        {
            case CapacityType.BaseLeaderSecondCapacity:
                group.Heal(999);
                break;
            case CapacityType.BaseLeaderFourthCapacity:
                AddHeroToGroup();
                break;
        }
    }

    private void AddHeroToGroup()
    {
        if (IsSpellAvailable())
        {
            MainGameplay.Instance.AddHero(HeroCreator.Instance.CreateUnit(HeroClass.Peasant));
        }
    }

    internal override void OnApply(CapacityType capacityType)
    {
        switch (capacityType)
        {
            case CapacityType.BaseLeaderFirstCapacity:
                m_damageMulOnLoseUnit = true;
                m_damageMulTimeDataIndex = 0;
                break;
            case CapacityType.BaseLeaderThirdCapacity:
                m_damageMulOnLoseUnit = true;
                m_damageMulTimeDataIndex = 1;
                break;
        }
    }

    internal override void OnUnApply(CapacityType capacityType)
    {
        switch (capacityType)
        {
            case CapacityType.BaseLeaderFirstCapacity:
                m_damageMulOnLoseUnit = false;
                break;
            case CapacityType.BaseLeaderThirdCapacity:
                m_damageMulOnLoseUnit = false;
                break;
        }
    }

    internal override bool IsSpellAvailable()
    {
        return GameplayTools.GetHeroCount(HeroClass.Peasant) < MainGameplay.Instance.Datas.HeroPerClassMax;
    }

    internal override float GetDamage(float damage, float damageMultiplier)
    {
        return base.GetDamage(damage, damageMultiplier) * m_damageMultiplier;
    }
}
