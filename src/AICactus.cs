/*
 * An enemy that burrows onto a board case, hitting and knocking away any hero there and destroying
 * its item, then can spin while firing spines along the board from that case. AttackCase moves the
 * cactus and computes which directions stay on the board; AttackSpecial1 toggles a spinning loop
 * that fires one bullet per stored direction until toggled again. ReturnToStartPosition brings it
 * back and makes it attackable again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Base attack : showing on a random case spawn some particles before to touch the ground
public class AICactus : BaseAI
{
    public AttackType BodyDamage;
    public float SpinesPerSec;
    public float WaitOnCase;
    public AIAttackDefinition Attack;

    /// <summary>
    /// Flipped by AttackSpecial1; AttackCycle keeps firing while it is true.
    /// </summary>
    private bool m_attack;
    /// <summary>
    /// Filled by GetDirectionsWithIndex; entry i of the direction list goes with entry i of the
    /// orientation list, so both are always cleared and added to together.
    /// </summary>
    private List<Vector2> m_directions = new List<Vector2>();
    private List<Vector3> m_bulletOrientation = new List<Vector3>();

    /// <summary>
    /// Slots 0 and 1 each feed two values: the attack definition and body damage, then the action
    /// list and the spine interval; slot 2 gives WaitOnCase.
    /// </summary>
    public AICactus(EnemyView enemy) : base(enemy)
    {
        List<FieldData> parameters = enemy.Informations.AIParams;
        Attack = parameters[0].AttackDefinition;
        ListActions = parameters[1].ListSequenceActions;

        BodyDamage = parameters[0].AttackTypeValue;
        SpinesPerSec = parameters[1].FloatValue;
        WaitOnCase = parameters[2].FloatValue;
    }

    public override void BeforeStart()
    {
        m_startPosition = m_enemy.transform.position;
    }

    protected override IEnumerator AttackCase(int index)
    {
        var boardCase = MainGameplay.Instance.Board.Cases[index];

        m_enemy.SetState("Hided");
        m_enemy.PlayAction("Hide", false);
        SoundsManager.PlaySound("event:/SFX/Enemy/cactus/SFX_Enemy_Cactus_disappear_01");
        CreateTarget(boardCase.transform.position, ResourcesFight.TargetAnimation);
        yield return new WaitForSeconds(m_enemy.GetActionDuration("Hide"));

        // The cactus cannot be hit while on a board case; only ReturnToStartPosition makes it
        // attackable again.
        m_enemy.Attackable = false;
        m_enemy.transform.position = boardCase.transform.position;
        // The sprite is nudged down on the case; ReturnToStartPosition resets its local position
        // to undo this.
        m_enemy.SpriteRenderer.transform.position += new Vector3(0f, -0.1f, 0f);
        yield return new WaitForSeconds(0.5f);
        
        m_enemy.SetState("Idle");
        m_enemy.PlayAction("Show", false);
        SoundsManager.PlaySound("event:/SFX/Enemy/cactus/SFX_Enemy_Cactus_appear_01");
        BaseGameEvent.ShakeCameraLittle();

        // A hero on the target case takes body damage and is knocked onto a free case in 0.3
        // seconds.
        if (boardCase.CurrentGroup != null)
        {
            boardCase.DoDamage(GetDamage(BodyDamage));
            boardCase.CurrentGroup.MoveFly(MainGameplay.Instance.Board.GetFreeCase(), 0.3f);
        }

        if (boardCase.CurrentItemOnTile != null)
        {
            UnityEngine.Object.Destroy(boardCase.CurrentItemOnTile.gameObject);
        }

        // Stores the spine directions for this case so a later AttackCycle fires from here.
        GetDirectionsWithIndex(index);
        yield return new WaitForSeconds(WaitOnCase);
    }

    /// <summary>
    /// The first call starts the spin loop, the next one ends it; an already sleeping loop still
    /// fires one last volley after being turned off, then stops.
    /// </summary>
    protected override IEnumerator AttackSpecial1()
    {
        m_attack = !m_attack;
        if (m_attack)
        {
            MainGameplay.Instance.StartCoroutine(AttackCycle());
        }
        yield break;
    }

    protected override IEnumerator ReturnToStartPosition()
    {
        m_enemy.SetState("Hided");
        m_enemy.PlayAction("Hide", false);
        SoundsManager.PlaySound("event:/SFX/Enemy/cactus/SFX_Enemy_Cactus_disappear_01");
        yield return new WaitForSeconds(m_enemy.GetActionDuration("Hide"));

        m_enemy.transform.position = m_startPosition;
        m_enemy.SpriteRenderer.transform.localPosition = Vector3.zero;
        yield return new WaitForSeconds(0.5f);

        m_enemy.SetState("Idle");
        m_enemy.PlayAction("Show", false);
        SoundsManager.PlaySound("event:/SFX/Enemy/cactus/SFX_Enemy_Cactus_appear_01");
        yield return new WaitForSeconds(0.5f);

        m_enemy.Attackable = true;
    }

    /// <summary>
    /// Keeps only directions that stay on the board for this index: index 4 gets all four, index 0
    /// gets (0, 1) and (1, 0), index 8 gets (0, -1) and (-1, 0).
    /// </summary>
    private void GetDirectionsWithIndex(int index)
    {
        m_directions.Clear();
        m_bulletOrientation.Clear();

        if (index != 2 && index != 5 && index != 8)
        {
            m_directions.Add(new Vector2(0f, 1f));
            m_bulletOrientation.Add(new Vector3(0f, 0f, -90f));
        }

        if (index < 6)
        {
            m_directions.Add(new Vector2(1f, 0f));
            m_bulletOrientation.Add(new Vector3(0f, 0f, 180f));
        }

        if (index != 0 && index != 3 && index != 6)
        {
            m_directions.Add(new Vector2(0f, -1f));
            m_bulletOrientation.Add(new Vector3(0f, 0f, 90f));
        }

        if (index >= 3)
        {
            m_directions.Add(new Vector2(-1f, 0f));
            m_bulletOrientation.Add(new Vector3(0f, 0f, 0f));
        }
    }

    /// <summary>
    /// Fires bullets from the cactus at each stored direction every SpinesPerSec seconds; with no
    /// directions stored yet, it spins without firing.
    /// </summary>
    private IEnumerator AttackCycle()
    {
        var soundEvent = SoundsManager.PlaySound("event:/SFX/Enemy/cactus/SFX_Enemy_Cactus_spin_01");
        m_enemy.PlayAction("SpinStart", false);
        m_enemy.SetState("SpinCycle");
        yield return new WaitForSeconds(0.2f);

        do
        {
            for (var i = 0; i < m_directions.Count; i++)
            {
                var bullet = ThrowBullet(Attack.BulletResource, GetDamage(Attack.AttackValue), m_directions[i], -0.2f);
                bullet.transform.position = m_enemy.transform.position;
                bullet.Speed = Attack.BulletSpeed;
                bullet.transform.localRotation = Quaternion.Euler(m_bulletOrientation[i]);
                // Each spine starts at 1.2 times the base speed and slows to 0.8 times over 0.3
                // seconds.
                LeanTween.value(bullet.gameObject, bullet.SetSpeed, Attack.BulletSpeed * 1.2f, Attack.BulletSpeed * 0.8f, 0.3f).setEaseInCirc();
            }

            // The wait is skipped once m_attack is false, so the loop exits right after its last
            // volley.
            if (m_attack)
            {
                yield return new WaitForSeconds(SpinesPerSec);
            }
        } while (m_attack);

        m_enemy.PlayAction("SpinEnd", false);
        m_enemy.SetState("Idle");
        // The spin sound started at the beginning of the cycle is stopped with a fade-out once the
        // spin ends.
        soundEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }
}
