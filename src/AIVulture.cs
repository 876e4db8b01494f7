/*
 * Runs a vulture enemy whose Attack1 is a long sequence of steps. It flies up and marks three
 * cases, then sends a tornado that pushes every hero group one column sideways. It then dives
 * twice while CheckDamage polls hero distance each frame, and finally returns with
 * ReturnToStartPosition. Attack1 records m_startPosition, and the later flight helpers and the
 * return reuse it. CheckDamage runs on MainGameplay and loops while m_attackCheck is true. Attack1
 * stops it with StopRoutine after each dive and clears the flag. MoveDirection and MoveGroup share
 * m_groupsToDamage, which collects the groups that could not move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIVulture : BaseAI
{
    public AttackType TornadoDamage;
    public AIAttackDefinition Attack;
    public float DelayTornadoRush = 0.5f;
    public float TornadoMovementDuration = 1f;

    private bool m_attackCheck = false;
    /// <summary>
    /// This list holds the heroes already struck in the current CheckDamage run. It is cleared when
    /// a run starts, so a dive hits each hero at most once.
    /// </summary>
    private List<HeroView> m_unitsHit = new List<HeroView>();
    /// <summary>
    /// MoveGroup fills this list during MoveDirection, and Attack1 clears it before each push.
    /// </summary>
    private List<HeroGroupView> m_groupsToDamage = new List<HeroGroupView>();

    private int m_selfDamageOnRock;
    private int m_targetCaseIndex;
    private int m_pathLength;

    private RockBoardItem m_rock;

    public AIVulture(EnemyView enemy) : base(enemy)
    {
        List<FieldData> listData = enemy.Informations.AIParams;
        Attack = listData[0].AttackDefinition;
        ListActions = listData[1].ListSequenceActions;
        // Entries 0, 1 and 2 are read here, so AIParams needs at least three entries.
        DelayTornadoRush = listData[0].FloatValue;
        TornadoMovementDuration = listData[1].FloatValue;
        TornadoDamage = listData[2].AttackTypeValue;
    }

    protected override IEnumerator ReturnToStartPosition()
    {
        m_enemy.transform.position = m_startPosition;
        // The root snaps back to the start, then only the sprite is lifted 2 units and tweened
        // down over 0.5 seconds, so the vulture appears to land.
        m_enemy.SpriteRenderer.transform.position += new Vector3(0f, 2f, 0f);
        LeanTween.moveY(m_enemy.SpriteRenderer.gameObject, m_startPosition.y, 0.5f);
        m_enemy.Attackable = true;
        m_enemy.SetState("Idle");
        yield return new WaitForSeconds(0.5f);
    }

    protected override IEnumerator Attack1()
    {
        m_enemy.Attackable = false;
        // Random.Range(0, 2) returns 0 or 1, which gives a direction of -1 or 1 with even odds.
        int direction = (Random.Range(0, 2) > 0) ? 1 : -1;
        m_startPosition = m_enemy.transform.position;
        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_soar_01");
        yield return FlyUp(1f);
       
        int caseIndex = 0;
        // The loop marks three consecutive case indexes: 0, 1 and 2 when direction is 1, or 6, 7
        // and 8 when it is -1. caseIndex jumps to 6 only on the first pass.
        for (int i = 0; i < 3; i++)
        {
            if (i == 0 && direction < 0)
            {
                caseIndex = 6;
            }
            CreateTarget(MainGameplay.Instance.Board.Cases[caseIndex].transform.position, ResourcesFight.TargetAnimation, 0.5f);
            caseIndex++;

        }
        yield return new WaitForSeconds(0.5f);

        SoundsManager.PlaySound("event:/SFX/Enemy/vulture/SFX_Vulture_attack_01");
        SpriteRenderer tornado = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.FX_Tornado).GetComponent<SpriteRenderer>();
        // The tornado starts one unit to the side of centre case 4, and MoveTornado slides it 2
        // units the other way. For direction 1 it goes from +1 to -1.
        tornado.transform.position = MainGameplay.Instance.Board.Cases[4].transform.position + new Vector3(direction, 0, 0);
        MoveTornado(tornado.gameObject, direction);
        yield return new WaitForSeconds(0.5f);

        m_groupsToDamage.Clear();
        // The groups are pushed once the tornado has travelled for 0.5 seconds.
        MoveDirection(direction);
        yield return new WaitForSeconds(DelayTornadoRush);

        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_tornado_01");
        m_enemy.SetState("IdleAttack");
        // The vulture is placed over column 1 - direction, keeping its current Y: column 0 when
        // direction is 1, column 2 when it is -1.
        m_enemy.transform.position = new Vector3(MainGameplay.Instance.Board.GetCaseAt(1 - direction, 0).transform.position.x, m_enemy.transform.position.y, 0f);
        m_enemy.ShowShadow(0.5f);

        // Collision polling covers only the dive. Clearing m_attackCheck after stopping the
        // routine leaves the flag false for the next run.
        Coroutine damageRoutine = StartRoutine(CheckDamage());
        yield return FlyDown(1f);
        StopRoutine(damageRoutine);
        m_attackCheck = false;

        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_soar_01");
        // For the second pass the sprite is hidden and the vulture rises over column 1 while cases
        // 3 to 5 are marked.
        yield return FlyUpShadow(1f, 1);

        SoundsManager.PlaySound("event:/SFX/Enemy/vulture/SFX_Vulture_attack_01");
        damageRoutine = StartRoutine(CheckDamage());
        yield return FlyDownAfterShadow(1f);
        StopRoutine(damageRoutine);
        m_attackCheck = false;

        yield return ReturnToStartPosition();
        yield break;
    }
   
    protected IEnumerator FlyDown(float time)
    {
        // The sprite first tweens its local Y back to zero, and then the whole object drops 2
        // units. Each step takes half of time.
        LeanTween.moveLocalY(m_enemy.SpriteRenderer.gameObject, 0f, time / 2f);
        yield return new WaitForSeconds(time / 2f);
        LeanTween.moveY(m_enemy.gameObject, m_enemy.transform.position.y - 2f, time / 2f);
        yield return new WaitForSeconds(time / 2f);
    }

    protected IEnumerator FlyDownAfterShadow(float time)
    {
        m_enemy.SpriteRenderer.enabled = true;
        // The dive ends 2 units below m_startPosition, not below the current Y, so the end height
        // does not depend on where FlyUpShadow left the vulture.
        LeanTween.moveY(m_enemy.gameObject, m_startPosition.y - 2f, time);
        yield return new WaitForSeconds(time);
    }

    private IEnumerator FlyUp(float time)
    {
        LeanTween.moveLocalY(m_enemy.SpriteRenderer.gameObject, 2f, time).setEaseInSine();
        m_enemy.HideShadow(time / 2f);
        yield return new WaitForSeconds(time);
    }

    private IEnumerator FlyUpShadow(float time, int caseX)
    {
        m_enemy.SpriteRenderer.enabled = false;
        // With the sprite disabled, the root moves over column caseX and climbs to 1 unit above
        // the start.
        m_enemy.transform.position = new Vector3(MainGameplay.Instance.Board.GetCaseAt(caseX, 0).transform.position.x, m_enemy.transform.position.y, 0f);
        LeanTween.moveY(m_enemy.gameObject, m_startPosition.y + 1f, time);
        yield return new WaitForSeconds(time / 2f);
        for(int i = 3; i < 6; i++)
        {
            CreateTarget(MainGameplay.Instance.Board.Cases[i].transform.position, ResourcesFight.TargetAnimation, 0.5f);
        }
        yield return new WaitForSeconds(time / 2f);

    }

    private void MoveTornado(GameObject tornado, int dir)
    {
        // The tornado tweens to a local X of its current value minus 2 * dir and is destroyed when
        // the tween's duration ends.
        LeanTween.moveLocalX(tornado, tornado.transform.localPosition.x - dir * 2, TornadoMovementDuration);
        Object.Destroy(tornado, TornadoMovementDuration);
    }

    private Coroutine StartRoutine(IEnumerator routine)
    {
        return MainGameplay.Instance.StartCoroutine(routine);
    }

    private void StopRoutine(Coroutine routine)
    {
        if (routine != null)
        {
            MainGameplay.Instance.StopCoroutine(routine);
        }
    }

    private IEnumerator CheckDamage()
    {
        m_attackCheck = true;
        m_unitsHit.Clear();
        while (m_attackCheck)
        {
            bool hit = false;
            foreach (HeroView hero in MainGameplay.Instance.PlayerUnits)
            {
                // Groups that can avoid attacks are skipped, as are heroes already hit in this
                // run.
                if (hero.GetGroup().CanAvoidAttack)
                    continue;
                if (m_unitsHit.Contains(hero))
                    continue;
                Vector3 distance = (m_enemy.transform.position - hero.transform.position);
                distance.z = 0f;
                float dsqrMagnitude = distance.sqrMagnitude;
                // 0.0064 is 0.08 squared, so a hero within 0.08 units in X and Y is hit. Z is
                // zeroed first, so depth is ignored.
                if(dsqrMagnitude < 0.0064f)
                {
                    hero.Hit(GetDamage(Attack.AttackValue), HitType.FightNormal, true);
                    m_unitsHit.Add(hero);
                    hit = true;
                }
            }
            // Any frame with at least one hit causes one camera shake and one brief time stop, not
            // one per hero.
            if(hit)
            {
                BaseGameEvent.ShakeCameraLittle(0.2f);
                TimeManager.Instance.StopTime(0.1f);
            }
            // The loop polls once per frame until m_attackCheck turns false or the coroutine is
            // stopped.
            yield return new WaitForEndOfFrame();
        }
        yield break;
    }

    private void MoveDirection(int dir)
    {
        int x = 0;
        int y = 0;
        // For dir -1, groups move to x + 1 and columns are visited 2, 1, 0. For dir 1, groups move
        // to x - 1 and columns go 0, 1, 2. Either way the leading column is handled first, so a
        // group can move into a case vacated earlier in the same pass.
        if (dir < 0)
        {
            x = 1;
            for (int i = 2; i >= 0; i--)
            {
                for (int j = 2; j >= 0; j--)
                {
                    MoveGroup(x, y, j, i);
                }
            }
        }
        else if (dir > 0)
        {
            x = -1;
            for (int i = 0; i < 3; i++)
            {
                for (int j = 2; j >= 0; j--)
                {
                    MoveGroup(x, y, j, i);
                }
            }
        }
        // Each blocked group shakes 0.2 units toward the push. It then takes tornado damage with a
        // slash effect, a camera shake and a time stop.
        bool damage = false;
        foreach (var group in m_groupsToDamage)
        {
            damage = true;
            foreach (var unit in group.Units)
            {
                LeanTween.moveLocal(unit.SpriteRenderer.gameObject, new Vector3(x, y, 0f) * 0.2f, 0.1f).setLoopPingPong(1);
            }
        }
        if (damage)
        {
            foreach (var group in m_groupsToDamage)
            {
                group.AreaDamage(GetDamage(TornadoDamage), true, true);
                GameObject explosion = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.SlashSource);
                explosion.transform.position = group.GetUnit(0).SpriteRenderer.transform.position + new Vector3(0f, 0.05f, 0f);
                explosion.GetComponentInChildren<SpriteRenderer>().sortingOrder = 8000;
                explosion.GetComponentInChildren<SpriteAnimation>().IgnoreTimeScale = true;
                BaseGameEvent.ShakeCameraLittle(0f);
                TimeManager.Instance.StopTime(0.1f);
                // This StopStun ends the stun that MoveGroup started, once the damage has been
                // applied.
                group.StopStun();
            }
        }
    }

    private void MoveGroup(int directionX, int directionY, int y, int x)
    {
        // The parameters are ordered (directionX, directionY, y, x). The caller passes row j as y
        // and column i as x.
        HeroGroupView group = MainGameplay.Instance.Board.GetCaseAt(x, y).CurrentGroup;
        if (group != null)
        {
            BoardCase wishCase = MainGameplay.Instance.Board.GetCaseAt(x + directionX, y + directionY);
            // A group moves only into an existing, empty case. If the case is off the board or
            // occupied, the group is stunned and queued for damage instead.
            if (wishCase != null && wishCase.CurrentGroup == null)
            {
                group.SetCase(wishCase);
            }
            else
            {
                m_groupsToDamage.Add(group);
                group.StartStun();
            }
        }
    }
}
