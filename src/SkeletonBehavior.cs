/*
 * Handles skeletons, temporary units that the necromancer summons. Their damage comes from the
 * necromancer group's attack, they are force-killed when a fight ends, and they have no spell of
 * their own. Life steal heals the necromancer group, and a leader buff forwarded by the
 * necromancer adds a timed damage bonus.
 */
using System.Collections;
using UnityEngine;

internal class SkeletonBehavior : BaseClassBehavior {
    public override bool IsTemporary { get { return true; } }
    /// <summary>
    /// Extra damage multiplier from the leader buff, 0 when the buff is not active.
    /// </summary>
    float m_damageMulFromLeader;

    float m_lastDamage = 1;

    internal override bool IsRange()
    {
        return false;
    }
    /// <summary>
    /// The damage argument is ignored. With a necromancer attack of 10 and a SkeletonDamageFactor
    /// of 0.5, the base is 5; with damageMultiplier 1 and a 0.25 leader bonus the result is 5 ×
    /// 1.25 = 6.25.
    /// </summary>
    internal override float GetDamage(float damage, float damageMultiplier)
    {
        m_lastDamage = PlayerGameplay.Instance.GroupInstances[HeroClass.Necromancer].GetAttack(true) * MainGameplay.Instance.Datas.SkeletonDamageFactor;
        return m_lastDamage * (damageMultiplier + m_damageMulFromLeader);
    }

    internal override void EndFight(HeroGroupView playerGroup)
    {
        playerGroup.ForceKill();
    }

    internal override bool IsSpellAvailable()
    {
        return false;
    }

    /// <summary>
    /// Heals the necromancer group by 1 and returns true, or returns false when no necromancer
    /// group exists.
    /// </summary>
    internal override bool LifeStealForOther()
    {
        HeroGroupView necroGroup = MainGameplay.Instance.GetGroup(HeroClass.Necromancer);
        if (necroGroup == null)
            return false;
        necroGroup.Heal(1);
        return true;
    }

    internal override void AddEffect(CapacityType value, HeroGroupView group)
    {
        switch (value)
        {
            case CapacityType.BaseLeaderSecondCapacity:
            // A NecromancerSkeletonBuffValue of 25 adds 0.25 to the multiplier until BuffSkeleton
            // resets it after NecromancerSkeletonBuffTime.
            m_damageMulFromLeader = MainGameplay.Instance.Datas.NecromancerSkeletonBuffValue / 100f;
                MainGameplay.Instance.StartCoroutine(BuffSkeleton(group));
                break;
        }
    }

    IEnumerator BuffSkeleton(HeroGroupView group)
    {
        BuffFollowEffect fx = ResourcesManager.Instance.Instantiate<BuffFollowEffect>(ResourcesCollection.Fight, ResourcesFight.BoostDamage);
        fx.Apply(group);
        GameObject.Destroy(fx.gameObject, MainGameplay.Instance.Datas.NecromancerSkeletonBuffTime);

        foreach (HeroView unit in group.Units)
        {
            unit.SpriteRenderer.color = new Color(0.2f, 0, 0);
        }
        yield return new WaitForSeconds(MainGameplay.Instance.Datas.NecromancerSkeletonBuffTime);
        m_damageMulFromLeader = 0;
        foreach (HeroView unit in group.Units)
        {
            unit.SpriteRenderer.color = Color.black;
        }
    }
}
