/*
 * Drives a lizard engineer that fires a laser straight down from its laser point for up to two
 * seconds while, at a fixed interval, pushing hero groups in its column one row toward row 0. The
 * laser and its MagicBarrier are created once in BeforeStart. Attack1 starts the beam, a timed
 * StopLaser and Repulse, and ends everything early through StopBehavior if the enemy's life drops
 * to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AILizardManEngineer : BaseAI
{
    /// <summary>
    /// Seconds between pushes; set from the first AI parameter.
    /// </summary>
    public float DelayRepulse;
    public AIAttackDefinition Attack;

    private LaserBeam m_laser;
    private MagicBarrier m_laserCollider;

    /// <summary>
    /// Handles kept so StopBehavior can cancel the timed stop and the pushing when the enemy dies
    /// mid-beam.
    /// </summary>
    private Coroutine m_repulseRoutine = null;
    private Coroutine m_stopRoutine = null;

    public AILizardManEngineer(EnemyView enemy) : base(enemy)
    {
        // AIParams 
        List<FieldData> aiParams = enemy.Informations.AIParams;
        // 1- skill definition
        Attack = aiParams[0].AttackDefinition;
        // 2- list of actions
        ListActions = aiParams[1].ListSequenceActions;
        // 3- Repulse delay
        DelayRepulse = aiParams[0].FloatValue;
    }
    public override void BackstageInitialisation() //Backstage because the references are not yet loaded at firstinit
    {
        InitializeLavaBoard();
    }

    public override void BeforeStart()
    {
        InitializeLavaBoardGroup();
        m_laser = ResourcesManager.Instance.Instantiate<LaserBeam>(ResourcesCollection.Fight, ResourcesFight.LizardLaser);
        // Damage is fixed here from the attack value, once.
        m_laser.GetComponent<MagicBarrier>().Damage = GetDamage(Attack.AttackValue);
        // Parented to the LaserBeamPosition child at zero offset, so the beam starts from that
        // point.
        m_laser.transform.parent = m_enemy.SpriteRenderer.transform.Find("LaserBeamPosition").transform;
        m_laser.transform.localPosition = Vector3.zero;
        m_laserCollider = m_laser.GetComponent<MagicBarrier>();
        // The collider stays off until the beam fires.
        m_laserCollider.CanUpdate = false;
    }
    protected override IEnumerator Attack1()
    {
        m_enemy.SetState("AttackCycle");
        m_enemy.PlayAction("Attack", false);
        SoundsManager.PlaySound("event:/SFX/Enemy/lizardEngineer/SFX_LizardEngineer_attack_load_01");
        yield return new WaitForSeconds(0.8f);
        SoundsManager.PlaySound("event:/SFX/Enemy/lizardEngineer/SFX_LizardEngineer_attack_fire_01");
        m_laser.StartLaser();
        m_stopRoutine = MainGameplay.Instance.StartCoroutine(StopLaser(2f));
        m_repulseRoutine = MainGameplay.Instance.StartCoroutine(Repulse());
        // Enabled after the beam starts; StopLaser and StopBehavior turn it off again.
        m_laserCollider.CanUpdate = true;
        BaseGameEvent.ShakeCameraBig(0.2f);
        while (m_laser.IsShooting())
        {
            // Checked every frame: StopBehavior ends the beam and both routines, then the loop
            // exits.
            if (m_enemy.Life <= 0)
            {
                StopBehavior();
                break;
            }
            // Redrawn every frame from the laser's position to one unit straight below it.
            m_laser.DrawLaser(m_laser.transform.position, m_laser.transform.position + new Vector3(0, -1, 0));
            yield return new WaitForEndOfFrame();
        }

        m_enemy.SetState("Idle");
    }

    private IEnumerator Repulse()
    {
        while (m_laser.IsShooting())
        {
            // Rows 1 and 2 of the enemy's column, in that order; a group moves to the row below
            // only if that case exists and holds no group. Groups in row 0 are not pushed.
            for (int y = 1; y < 3; y++)
            {
                BoardCase tempCase = MainGameplay.Instance.Board.GetCaseAt(m_enemy.CurrentCell, y);
                if (tempCase != null && tempCase.CurrentGroup != null) {
                    BoardCase nextCase = MainGameplay.Instance.Board.GetCaseAt(tempCase.X, y - 1);
                    if (nextCase != null && nextCase.CurrentGroup == null) {
                        tempCase.CurrentGroup.SetCase(nextCase);
                    }
                }
            }
            // The first push happens as soon as the beam starts, before any delay.
            yield return new WaitForSeconds(DelayRepulse);
        }        
    }

    protected IEnumerator StopLaser(float delay)
    {
        yield return new WaitForSeconds(delay);
        m_laserCollider.CanUpdate = false;
        m_laser.StopLaser();
    }

    private void StopBehavior()
    {
        m_laserCollider.CanUpdate = false;
        m_laser.StopLaser();
        if(m_repulseRoutine != null)  MainGameplay.Instance.StopCoroutine(m_repulseRoutine);
        // The timed stop is cancelled too, so it cannot act on the laser later.
        if (m_stopRoutine != null) MainGameplay.Instance.StopCoroutine(m_stopRoutine);
    }
}
