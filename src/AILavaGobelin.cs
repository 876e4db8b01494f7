/*
 * Enemy AI for the lava board with two moves: AttackSpecial1 fractures the lava cases whose X
 * equals the enemy's CurrentCell, and Attack1 throws a bullet straight down.
 */
using System.Collections.Generic;
using UnityEngine;

public class AILavaGobelin : BaseAI
{
    public AIAttackDefinition Attack;

    public float IntervalCaseBreak = 0.08f;

    public AILavaGobelin(EnemyView enemy) : base(enemy)
    {
        var aiParams = enemy.Informations.AIParams;

        Attack = aiParams[0].AttackDefinition;
        ListActions = aiParams[1].ListSequenceActions;
    }

    public override void BackstageInitialisation()
    {
        InitializeLavaBoard();
    }

    public override void BeforeStart()
    {
        InitializeLavaBoardGroup();
    }

    protected override System.Collections.IEnumerator AttackSpecial1()
    {
        m_enemy.PlayAction("Break", false);

        SoundsManager.PlaySound("event:/SFX/Enemy/lavaGobelin/SFX_LavaGobelin_attack_bricks_break_01");

        yield return new WaitForSeconds(0.6f);

        // Fractures Y = 2, 1, 0 in turn, IntervalCaseBreak apart; the cast requires each of those
        // cases' effects to be a LavaCaseEffect.
        for(int i = 2; i >= 0; --i)
        {
            ((LavaCaseEffect)MainGameplay.Instance.Board.GetCaseAt(m_enemy.CurrentCell, i).CurrentEffectOnTile).SetState(LavaCaseState.Fractured, false);
            yield return new WaitForSeconds(IntervalCaseBreak);
        }
    }

    protected override System.Collections.IEnumerator Attack1()
    {
        m_enemy.Attack();

        SoundsManager.PlaySound("event:/SFX/Enemy/lavaGobelin/SFX_LavaGobelin_attack_spear_01");

        yield return new WaitForSeconds(0.6f);
        
        // Released 0.6 s after the attack animation, heading down; speed is set on the returned
        // bullet.
        Bullet bullet = ThrowBullet(Attack.BulletResource, GetDamage(Attack.AttackValue, false), new Vector2(0.0f, -1.0f), -0.2f);

        bullet.Speed = Attack.BulletSpeed;
    }
}
