/*
 * Holds combat helpers and hero class behaviours. ColorModifier and UnitShaker animate a sprite
 * each frame while enabled, as a colour pulse and a vertical bob. ArcherBehavior turns spells into
 * stun arrows, with leader upgrades for longer stuns, a timed arrow volley and a damage
 * multiplier. BarbarianBehavior sends every hero dashing at the target and deals damage scaled by
 * unit count plus a leader bonus kept in m_damageUp. AuraClassBehavior tracks whether a fight is
 * in progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ColorModifier : MonoBehaviour
{
    public SpriteRenderer SpriteRenderer;
    bool m_enabled = false;
    float m_value;

    public void Begin()
    {
        m_enabled = true;
    }

    public void End()
    {
        m_enabled = false;
        // Stopping writes Color.black back rather than the colour the pulse left.
        SpriteRenderer.color = Color.black;
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_enabled)
            return;
        // The phase advances 10π per second, so the pulse between black and half-grey cycles five
        // times a second; the phase carries over between Begin calls.
        m_value += Time.deltaTime * 10f * Mathf.PI;
        float value = Mathf.Sin(m_value);
        value = value * 0.5f + 0.5f;
        Color begin = Color.white * 0.5f;
        begin.a = 1.0f;

        SpriteRenderer.color = Color.Lerp(Color.black, begin, value); ;
    }
}

public class UnitShaker : MonoBehaviour
{
    public Transform Target;
    float m_duration;
    float m_amplitude = 0.01f;
    bool m_enabled = false;
    float m_value;

    /// <summary>
    /// The default duration of int.MaxValue keeps the bob running until End is called; Target must
    /// be set first.
    /// </summary>
    public void Begin(float duration = int.MaxValue, float amplitude = 0.01f)
    {
        m_duration = duration;
        m_enabled = true;
        m_amplitude = amplitude;
    }

    public void End()
    {
        m_enabled = false;
        Target.localPosition = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_enabled)
            return;

        m_duration -= Time.deltaTime;

        // Once the duration runs out the target returns to its local origin.
        if(m_duration < 0f)
        {
            End();
            return;
        }

        m_value += Time.deltaTime * 10f * Mathf.PI;
        float value = Mathf.Sin(m_value);
        value = value * 0.5f + 0.5f;
        // The offset swings between 0 and amplitude on Y, five cycles per second.
        Target.localPosition = new Vector3(0, value * m_amplitude, 0);
    }
}


class ArcherBehavior : BaseClassBehavior
{
    /// <summary>
    /// Flags set by AddEffect for the next cast only; LaunchSpell clears both after use.
    /// </summary>
    bool m_multipleArrow = false;
    bool m_longerStun = false;
    int m_longerStunDataIndex = 0;

    float m_damageMultiplier = 1.0f;

    GameObject m_attackBuff;

    public override void LaunchSpell(HeroGroupView group)
    {
        EnemyView enemyView = group.GetTarget();

        // During a paused tutorial the first enemy is used when there is no target.
        if (enemyView == null && TutorialManager.IsGamePaused())
        {
            enemyView = MainGameplay.Instance.Enemies[0];
        }

        if (LeaderCapacity != null)
            LeaderCapacity.ApplyLeaderSpellEffect( group);

        // With the volley flag set no single arrow is thrown here; ArrowInterval throws them
        // instead.
        if (!m_multipleArrow)
        {
            // Duration grows with group size: initial 1, increment 0.5 and 3 units give 2.5
            // seconds, plus ArcherAdditionalStun at the stored index when a longer stun is
            // flagged.
            float stunDuration = MainGameplay.Instance.Datas.ArcherSpellStunInitialDuration + MainGameplay.Instance.Datas.ArcherSpellIncrementalDuration * group.UnitsCount;
            if (m_longerStun)
                stunDuration += MainGameplay.Instance.Datas.ArcherAdditionalStun[m_longerStunDataIndex];
            ThrowStunArrow(group, stunDuration, enemyView, true);
        }

        m_multipleArrow = false;
        m_longerStun = false;
    }

    internal override void ExitCase(HeroGroupView group, BoardCase boardCase)
    {
        ResetDamageMul(group);
    }

    internal override void EndFight(HeroGroupView playerGroup)
    {
        ResetDamageMul(playerGroup);
    }

    /// <summary>
    /// Removes the attack buff and its tint and returns the multiplier to 1; runs when the group
    /// leaves a case or the fight ends.
    /// </summary>
    private void ResetDamageMul(HeroGroupView group)
    {
        if (m_attackBuff != null)
        {
            foreach (HeroView heroView in group.Units)
            {
                heroView.SpriteRenderer.color = Color.black;
            }

            GameObject.Destroy(m_attackBuff);
        }
        m_damageMultiplier = 1.0f;
    }

    internal override void AddEffect(CapacityType value, HeroGroupView group)
    {
        if (value == CapacityType.BaseLeaderFirstCapacity)
        {
            m_longerStun = true;
            m_longerStunDataIndex = 0;
        }
        else if (value == CapacityType.BaseLeaderSecondCapacity)
        {
            m_multipleArrow = true;
            MainGameplay.Instance.StartCoroutine(ArrowInterval(group));
        }
        else if (value == CapacityType.BaseLeaderThirdCapacity)
        {
            m_longerStun = true;
            m_longerStunDataIndex = 1;
        }
        else if (value == CapacityType.BaseLeaderFourthCapacity)
        {
            if (m_attackBuff != null)
                GameObject.Destroy(m_attackBuff);

            // The buff adds ArcherBuffOnSpell percent, e.g. 25 gives 1.25, which GetDamage applies
            // to every hit; an earlier buff effect is destroyed first so only one follows the
            // group.
            m_damageMultiplier = 1.0f + (MainGameplay.Instance.Datas.ArcherBuffOnSpell / 100.0f);

            BuffFollowEffect buffFx = ResourcesManager.Instance.Instantiate<BuffFollowEffect>(ResourcesCollection.Fight, ResourcesFight.BoostDamage);
            buffFx.Apply(group);
            m_attackBuff = buffFx.gameObject;
            MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(buffFx.gameObject);

            foreach (HeroView heroView in group.Units)
            {
                heroView.SpriteRenderer.color = new Color(0.2f, 0f, 0f) ;
            }
        }
    }
    /// <summary>
    /// Resets the multiplier and volley flag but leaves the buff object and tint to ResetDamageMul.
    /// </summary>
    internal override void RemoveEffect(int value)
    {
        m_damageMultiplier = 1.0f;

        m_multipleArrow = false;
    }

    /// <summary>
    /// Throws ArcherArrowNumber arrows, one every ArcherArrowInterval seconds, re-reading the
    /// target for each and passing false for stun protection.
    /// </summary>
    IEnumerator ArrowInterval(HeroGroupView group)
    {
        for (int i = 0; i < MainGameplay.Instance.Datas.ArcherArrowNumber; i++)
        {
            yield return new WaitForSeconds(MainGameplay.Instance.Datas.ArcherArrowInterval);
            ThrowStunArrow(group, MainGameplay.Instance.Datas.ArcherSpellStunInitialDuration + MainGameplay.Instance.Datas.ArcherSpellIncrementalDuration * group.UnitsCount, group.GetTarget(), false);
        }
    }

    internal override float GetDamage(float damage, float damageMultiplier)
    {
        return base.GetDamage(damage, damageMultiplier) * m_damageMultiplier;
    }

    internal override UnityEngine.GameObject GetAttackPrefab()
    {
        return ResourcesManager.Instance.GetResource(ResourcesCollection.Fight, ResourcesFight.AttackArcher);
    }

    internal override bool CanLaunchSpell(HeroGroupView group)
    {
        // A paused tutorial always allows the spell; otherwise the current target must exist and
        // be attackable.
        return TutorialManager.IsGamePaused() || (group.GetTarget() != null && group.GetTarget().Attackable);
    }

    public static void ThrowStunArrow(HeroGroupView group, float stunTime, EnemyView enemyView, bool stunProtection = true)
    {
        GameObject prefab = ResourcesManager.Instance.GetResource(ResourcesCollection.Fight, ResourcesFight.SpellArcher);

        GameObject arrow = GameObject.Instantiate(prefab);
        arrow.transform.position = group.GetCase().transform.position;

        BulletSpellArcher tornadoComponent = arrow.GetComponent<BulletSpellArcher>();
        // Sets zero damage and hands the stun time, protection flag and target to the arrow's
        // BulletSpellArcher.
        tornadoComponent.Damage = 0;
        tornadoComponent.StunTime = stunTime;
        tornadoComponent.StunProtection = stunProtection;

        tornadoComponent.Target = enemyView;

        tornadoComponent.transform.position = group.GetCase().transform.position;
    }
}
public class AuraClassBehavior : BaseClassBehavior
{
    protected bool m_inFight = false;

    /// <summary>
    /// Calls EnterCase for the group's current case, when it has one, before RemoveEffect(0) runs.
    /// </summary>
    internal override void StartFight(HeroGroupView playerGroup)
    {
        m_inFight = true;

        if (playerGroup.GetCase() != null)
            EnterCase(playerGroup, playerGroup.GetCase());
        RemoveEffect(0);
    }

    internal override void EndFight(HeroGroupView playerGroup)
    {
        m_inFight = false;
        RemoveEffect(0);
    }
}

class BarbarianBehavior : BaseClassBehavior
{
    int m_damageUp = 0;


    internal override bool IsRange()
    {
        return false;
    }

    public override void LaunchSpell(HeroGroupView group)
    {
        MainGameplay.Instance.StartCoroutine(PlayUlti(group));
    }

    /// <summary>
    /// Heroes dash in staggered by 0.05 s, so the fourth starts at 0.15 s, when the hit lands;
    /// CanAvoidAttack stays true until 0.2 s after the hit.
    /// </summary>
    IEnumerator PlayUlti(HeroGroupView group)
    {
        EnemyView enemy = group.GetTarget();

        if (enemy == null)
            yield break;

        group.CanAvoidAttack = true;

        int i = 0;

        foreach (HeroView heroView in group.Units)    
        {
            float delay = i * 0.05f;
            MainGameplay.Instance.StartCoroutine(AttackUlti(heroView,enemy, delay));           
            i++;
        }

        yield return new WaitForSeconds(0.15f);

        // Base damage is units times BarbarianSpellDamagePerUnit, e.g. 4 × 10 = 40; m_damageUp is
        // zeroed before the leader effect, and whatever it holds afterwards is added.
        int damage = group.UnitsCount * MainGameplay.Instance.Datas.BarbarianSpellDamagePerUnit;

        if (LeaderCapacity != null)
        {
            m_damageUp = 0;
            LeaderCapacity.ApplyLeaderSpellEffect( group);
            damage += m_damageUp;
        }

        enemy.Hit(damage, HitType.FightNormal, true);

        TimeManager.Instance.StopTime(0.1f);
        yield return new WaitForSeconds(0.2f);

        group.CanAvoidAttack = false;
    }

    IEnumerator AttackUlti(UnitView unit, EnemyView enemy, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        unit.ActorView.PlayAction("Attack");

        // The hero moves to the enemy and back over 0.2 s each way while its sprite hops 0.15 up
        // and down.
        LeanTween.move(unit.gameObject, enemy.transform.position, 0.2f).setLoopPingPong(1).setEaseInOutCubic();
        LeanTween.moveLocalY(unit.SpriteRenderer.gameObject, 0.15f, 0.1f).setLoopPingPong(1).setEaseInOutCubic();
    }

    internal override void AddEffect(CapacityType value, HeroGroupView group)
    {
        if (value == CapacityType.BaseLeaderFirstCapacity)
        {
            AddUnitCountDamageSpell(group,0);
        }
        else if (value == CapacityType.BaseLeaderSecondCapacity)
        {
            AddGoldSpell(group);
        }
        else if (value == CapacityType.BaseLeaderThirdCapacity)
        {
            AddUnitCountDamageSpell(group, 1);
        }
        else if (value == CapacityType.BaseLeaderFourthCapacity)
        {
            AddNeighborDamageSpell(group);
        }
    }

    internal void AddGoldSpell(HeroGroupView group)
    {
        // Grants gold equal to the group's unit count.
        GameplayTools.AddGold(group, group.UnitsCount);
    }

    internal void AddUnitCountDamageSpell(HeroGroupView group, int dataIndex)
    {
        // The bonus is units times the per-unit table entry at dataIndex.
        m_damageUp = group.UnitsCount * MainGameplay.Instance.Datas.BarbarianSpellAdditionalDamagePerUnit[dataIndex];
    }

    internal void AddNeighborDamageSpell(HeroGroupView group)
    {
        // Counts units in the groups one column either side on the same row; 2 and 3 units give 5
        // times BarbarianLeaderSpellDamagePerNeighborUnit.
        int totalCountForAura = 0;
        BoardCase boardCase = group.GetCase();
        BoardCase leftCase = MainGameplay.Instance.Board.GetCaseAt(boardCase.X + 1, boardCase.Y);
        BoardCase rightCase = MainGameplay.Instance.Board.GetCaseAt(boardCase.X - 1, boardCase.Y);

        if (leftCase != null && leftCase.CurrentGroup != null)
            totalCountForAura += leftCase.CurrentGroup.UnitsCount;
        if (rightCase != null && rightCase.CurrentGroup != null)
            totalCountForAura += rightCase.CurrentGroup.UnitsCount;

        m_damageUp = totalCountForAura * MainGameplay.Instance.Datas.BarbarianLeaderSpellDamagePerNeighborUnit;
    }

    internal override bool CanLaunchSpell(HeroGroupView group)
    {
        return group.GetTarget() != null && group.GetTarget().Attackable;
    }


}
