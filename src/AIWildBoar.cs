/*
 * Drives an enemy that charges straight down its column off the bottom of the screen, hurting
 * heroes it touches, then throws large sticks into random lanes and drops back into place. Attack1
 * runs the whole charge as a coroutine. It starts RushTargets in parallel to show warning markers
 * and calls CheckDamage on every frame of the movement. m_unitsHit is cleared at the start of each
 * charge, so a hero takes damage at most once per charge. BeforeStart must run before Attack1,
 * because it creates that list.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Hashmap;

public class AIWildBoar : BaseAI
{
    public AIAttackDefinition Attack;

    private List<HeroView> m_unitsHit = null;
    

    public float WaitOutOfView = 0.5f;
    public float WaitRush = 0.5f;
    public bool TwoSticks = true;

    /// <summary>
    /// Settings come from AIParams by slot. Slot 0 gives the attack and WaitOutOfView, slot 1 the
    /// action list and WaitRush, and slot 2 TwoSticks, so at least three entries are needed.
    /// </summary>
    public AIWildBoar(EnemyView enemy) : base(enemy)
    {
        var infos = enemy.Informations.AIParams;
        Attack        = infos[0].AttackDefinition;
        ListActions   = infos[1].ListSequenceActions;
        WaitOutOfView = infos[0].FloatValue;
        WaitRush      = infos[1].FloatValue;
        TwoSticks     = infos[2].BoolValue;
    }

    public override void BeforeStart()
    {
        m_unitsHit = new List<HeroView>();
    }

    IEnumerator RushTargets()
    {
        // Marks rows 2, 1 and 0 of the enemy's column in that order, 0.2 s apart, so the warning
        // runs along the charge path.
        for (int i = 2; i >= 0; --i)
        {
            CreateTarget(MainGameplay.Instance.Board.GetCaseAt(m_enemy.CurrentCell, i).transform.position, ResourcesFight.TargetAnimation, 1f);
            yield return new WaitForSeconds(0.2f);
        }
    }

    protected override IEnumerator Attack1()
    {
        yield return new WaitForSeconds(0.3f);
        m_unitsHit.Clear();
        m_enemy.Attackable = false;
        m_enemy.SetState("Run");
        m_enemy.PlayAction("Run", false);

        // Started on MainGameplay rather than yielded, so the markers play while the wait below
        // counts down.
        MainGameplay.Instance.StartCoroutine(RushTargets());

        yield return new WaitForSeconds(WaitRush);
        
        Vector3 startPosition = m_enemy.transform.position;
        // The charge ends one unit below the screen's lower edge, so the enemy fully leaves view.
        float endY = MainGameplay.Instance.GetPosition("ScreenMin").y - 1;
        float positionY = m_enemy.transform.position.y;
        float acceleration = 1;

        while (positionY > endY)
        {
            // Speed grows every frame. With BulletSpeed 1 and a 0.016 s frame, the first step is
            // 0.016 × 1 × 1 × 0.016 = 0.000256 units, and acceleration is 1.016 on the next frame.
            positionY -= 0.016f * Attack.BulletSpeed * acceleration * Time.deltaTime;
            acceleration += 0.016f;
            m_enemy.transform.position = new Vector3(m_enemy.transform.position.x, positionY, m_enemy.transform.position.z);
            CheckDamage();
            yield return new WaitForEndOfFrame();
        }
        BaseGameEvent.ShakeCameraBig(0.2f);
        yield return new WaitForSeconds(0.2f);

        // Lanes 0 to 11 except 7 are candidates; removing the first pick makes the second stick
        // land in a different lane.
        List<int> indexes = new List<int>();

        for (int i = 0; i < 12; ++i)
        {
            if (i == 7)
            {
                continue;
            }

            indexes.Add(i);
        }

        int rnd1 = indexes[Random.Range(0, indexes.Count)];
        indexes.Remove(rnd1);
        int rnd2 = indexes[Random.Range(0, indexes.Count)];

        AIGobelinShield.ThrowLargeStick(rnd1, 1f, 20, true);
        
        if (TwoSticks)
        {
            AIGobelinShield.ThrowLargeStick(rnd2, 1f, 20, true);
        }
        yield return new WaitForSeconds(WaitOutOfView);
        m_enemy.SetState("Idle");
        // The body snaps back to its start while the sprite is lifted 2 units and tweened down
        // over 0.2 s, so the enemy appears to drop back in.
        m_enemy.transform.position = startPosition;
        m_enemy.SpriteRenderer.transform.position += new Vector3(0, 2, 0);
        LeanTween.moveY(m_enemy.SpriteRenderer.gameObject, startPosition.y, 0.2f);
        yield return new WaitForSeconds(0.2f);

        m_enemy.Attackable = true;
    }

    /// <summary>
    /// Hits every hero within 0.08 units of the enemy in the XY plane (squared distance under
    /// 0.0064). Heroes whose group can avoid attacks, and heroes already hit during this charge,
    /// are skipped. One small camera shake covers all hits in a frame.
    /// </summary>
    void CheckDamage()
    {
        bool hasDamage = false;

        foreach (HeroView unit in MainGameplay.Instance.PlayerUnits)
        {
            if (unit.GetGroup().CanAvoidAttack)
            {
                continue;
            }

            if (m_unitsHit.Contains(unit))
            {
                continue;
            }
            var position = m_enemy.transform.position - unit.transform.position;
            position.z = 0;
            float sqrDistance = position.sqrMagnitude;
            if (sqrDistance < 0.0064f)
            {
                unit.Hit(GetDamage(Attack.AttackValue, false), HitType.FightNormal, true);
                m_unitsHit.Add(unit);
                hasDamage = true;
            }
        }
        if (hasDamage)
        {
            BaseGameEvent.ShakeCameraLittle(0.2f);
        }
    }
}
