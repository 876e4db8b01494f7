/*
 * Enemy AI for the lava board that throws a BulletUnicorn onto a case and waits for it to finish
 * before catching it back. The bullet signals its end through the ResetOnBoard callback, which
 * clears m_onBoard and ends AttackCase's per-frame wait.
 */
using System.Collections.Generic;
using UnityEngine;

public class AILavaSiege : BaseAI
{
    public AIAttackDefinition Attack;

    public float DelayRush;
    public float TimeChangeDirection;
    public float TimePerCase;

    private bool m_onBoard;

    /// <summary>
    /// Needs three AIParams entries: their FloatValues give DelayRush, TimeChangeDirection and
    /// TimePerCase in that order.
    /// </summary>
    public AILavaSiege(EnemyView enemy) : base(enemy)
    {
        var aiParams = enemy.Informations.AIParams;

        Attack = aiParams[0].AttackDefinition;
        ListActions = aiParams[1].ListSequenceActions;

        DelayRush = aiParams[0].FloatValue;
        TimeChangeDirection = aiParams[1].FloatValue;
        TimePerCase = aiParams[2].FloatValue;
    }

    public override void BackstageInitialisation()
    {
        InitializeLavaBoard();
    }

    public override void BeforeStart()
    {
        InitializeLavaBoardGroup();
    }

    protected override System.Collections.IEnumerator AttackCase(int index)
    {
        BoardCase boardCase = MainGameplay.Instance.Board.Cases[index];

        m_enemy.SetState("IdleEmpty");
        m_enemy.PlayAction("Throw", false);

        CreateTarget(boardCase.transform.position, ResourcesFight.TargetAnimation, 1.0f);
        SoundsManager.PlaySound("event:/SFX/Enemy/lavaSiegeGobelin/SFX_LavaSiegeGobelin_attack_throw_01");
        yield return new WaitForSeconds(1.2f);

        SoundsManager.PlaySound("event:/SFX/Enemy/lavaSiegeGobelin/SFX_LavaSiegeGobelin_attack_unicorn_spawn_01");
        BulletUnicorn bullet = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BulletUnicorn).GetComponent<BulletUnicorn>();
        bullet.Initialize(boardCase, ResetOnBoard);
        bullet.DelayRush = DelayRush;
        bullet.TimeChangeDirection = TimeChangeDirection;
        bullet.TimePerCase = TimePerCase;
        bullet.Damager.Damage = GetDamage(Attack.AttackValue, false);

        m_onBoard = true;

        // Polled once per frame; if the enemy's Life reaches zero or below, the bullet is stopped
        // and the wait ends without the callback.
        while (m_onBoard)
        {
            if(m_enemy.Life <= 0.0f)
            {
                bullet.Stop();
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        // The catch animation plays whichever way the wait ended.
        yield return new WaitForSeconds(0.4f);

        m_enemy.SetState("Idle");
        m_enemy.PlayAction("Catch", false);

        yield return new WaitForSeconds(1.2f);
    }

    private void ResetOnBoard()
    {
        m_onBoard = false;
    }
}
