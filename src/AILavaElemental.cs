/*
 * Enemy AI for the lava board that vanishes, reappears on a chosen case, hits and ejects the group
 * standing there, and keeps lasers running until it returns. MoveTo(BoardCase) and MoveTo(Vector3)
 * are the out and back trips, with LockCase, FreeCase and Clean sharing m_boardCase to block the
 * occupied case. Laser colliders get their damage once in BeforeStart, and LaserState switches
 * every laser animation and collider together.
 */
using System.Collections.Generic;
using UnityEngine;

public class AILavaElemental : BaseAI
{
    public AttackType BodyDamage;

    public AIAttackDefinition Attack;

    private BoardCase m_boardCase;

    private GameObject m_laserParent;

    private ActorViewStandAlone[] m_laserAnims;
    private MagicBarrier[] m_laserColliders;

    public AILavaElemental(EnemyView enemy) : base(enemy)
    {
        var aiParams = enemy.Informations.AIParams;

        Attack = aiParams[0].AttackDefinition;
        ListActions = aiParams[1].ListSequenceActions;
		BodyDamage = aiParams[0].AttackTypeValue;
    }

    public override void BackstageInitialisation()
    {
        InitializeLavaBoard();
    }

    public override void BeforeStart()
    {
        InitializeLavaBoardGroup();

        m_startPosition = m_enemy.transform.position;
        m_laserParent = (m_enemy.SpriteRenderer.transform.Find("Lasers")).gameObject;
        m_laserColliders = m_laserParent.GetComponentsInChildren<MagicBarrier>();
        m_laserAnims = m_laserParent.GetComponentsInChildren<ActorViewStandAlone>();

        foreach(var laser in m_laserColliders)
        {
            laser.Damage = GetDamage(Attack.AttackValue, false);
        }
    }

    private void LaserState(string state, bool attack)
    {
        foreach (var laser in m_laserAnims)
        {
            laser.SetState(state);
        }
        foreach (var laser in m_laserColliders)
        {
            laser.CanUpdate = attack;
        }
    }

    protected override System.Collections.IEnumerator AttackCase(int index)
    {
        BoardCase targetCase = MainGameplay.Instance.Board.Cases[index];
        yield return MoveTo(targetCase);
    }

    protected override System.Collections.IEnumerator ReturnToStartPosition()
    {
        LaserState("Hided", false);

        SoundsManager.PlaySound("event:/SFX/Enemy/lavaElemental/SFX_LavaElemental_attack_goBack_01");
        yield return MoveTo(m_startPosition);
    }

    /// <summary>
    /// About 2 s: 0.5 s despawn, the target marker shown 1 s before arrival, then 0.2 s to the body
    /// hit and 0.28 s more to the lasers. FreeCase first releases a case held from an earlier hop.
    /// The enemy stays unattackable from landing until MoveTo(Vector3) restores it.
    /// </summary>
    protected System.Collections.IEnumerator MoveTo(BoardCase boardCase)
    {
        FreeCase();
        m_enemy.SetState("Hided");
        m_enemy.PlayAction("DeSpawn", false);

        SoundsManager.PlaySound("event:/SFX/Enemy/lavaElemental/SFX_LavaElemental_attack_disappear_01");

        yield return new WaitForSeconds(0.5f);

        CreateTarget(boardCase.transform.position, ResourcesFight.TargetAnimation, 1.0f);

        yield return new WaitForSeconds(1.0f);

        m_enemy.Attackable = false;

        LockCase(boardCase);
        m_enemy.transform.position = boardCase.transform.position + new Vector3(0,-0.1f,0);
        m_enemy.PlayAction("SpawnAttack", false);
        
        yield return new WaitForSeconds(0.2f);

        if(boardCase.CurrentGroup != null)
        {
            // BodyDamage sets this hit; Attack only feeds the lasers.
            boardCase.DoDamage(GetDamage(BodyDamage, false));
            boardCase.CurrentGroup.MoveFly(MainGameplay.Instance.Board.GetFreeCase(), 0.3f);
        }

        SoundsManager.PlaySound("event:/SFX/Enemy/lavaElemental/SFX_LavaElemental_attack_laser_01");
        yield return new WaitForSeconds(0.28f);
        
        m_enemy.SetState("AttackCycle");
        LaserState("Attack", true);
    }

    /// <summary>
    /// The case is freed only after the 1.1 s despawn, so it stays blocked while the enemy is still
    /// on it.
    /// </summary>
    protected System.Collections.IEnumerator MoveTo(Vector3 pos)
    {
        m_enemy.SetState("Hided");
        m_enemy.PlayAction("DeSpawnAttack", false);

        yield return new WaitForSeconds(1.1f);
        FreeCase();

        m_enemy.Attackable = true;

        m_enemy.transform.position = pos;
        m_enemy.SetState("Idle");
        m_enemy.PlayAction("Spawn", false);

        yield return new WaitForSeconds(0.88f);
    }

    public override void Clean()
    {
        FreeCase();
    }

    private void FreeCase()
    {
        if(m_boardCase != null)
        {
            m_boardCase.Blocked = false;
        }
    }

    /// <summary>
    /// Only a free case is recorded; FreeCase does not clear m_boardCase, so Clean releases
    /// whichever case was last locked.
    /// </summary>
    private void LockCase(BoardCase boardCase)
    {
        if (!boardCase.Blocked)
        {
            boardCase.Blocked = true;
            m_boardCase = boardCase;
        }
    }
}
