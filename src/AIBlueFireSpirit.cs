/*
 * Makes an enemy strike a board case after a warning. AttackCase shows a target marker for
 * AnticipationTime and starts DelayStalagmite, which spawns the attack effect and damages that
 * case. The three animation overrides only switch the enemy's action and state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Lean.Pool;

public class AIBlueFireSpirit : BaseAI
{
    public AIAttackDefinition Attack;

    public float AnticipationTime = 1f;

    public AIBlueFireSpirit(EnemyView enemy) : base(enemy)
    {
        List<FieldData> fieldData = enemy.Informations.AIParams;

        Attack = fieldData[0].AttackDefinition;
        ListActions = fieldData[1].ListSequenceActions;

        AnticipationTime = fieldData[0].FloatValue;
    }

    /// <summary>
    /// Returns at once, so the caller's sequence goes on while the delayed strike runs as a
    /// coroutine on the enemy.
    /// </summary>
    protected override IEnumerator AttackCase(int index)
    {
        Vector3 position = GetPositionInBoard(index);

        CreateTarget(position, ResourcesFight.TargetAnimation, AnticipationTime);
        m_enemy.StartCoroutine(DelayStalagmite(index));

        yield break;
    }

    protected override IEnumerator AnimationAttack1()
    {
        m_enemy.PlayAction("BackToIdle", false);
        m_enemy.SetState("Idle");

        yield break;
    }

    protected override IEnumerator AnimationAttack2()
    {
        m_enemy.PlayAction("Cast", false);
        m_enemy.SetState("Cast");
        yield break;
    }

    protected override IEnumerator AnimationAttack3()
    {
        m_enemy.PlayAction("Attack", false);
        m_enemy.SetState("Attack");
        yield break;
    }

    private IEnumerator DelayStalagmite(int indexCase)
    {
        // Waiting AnticipationTime lands the strike as the marker expires. Damage follows the
        // spawned effect by 0.08 seconds, together with a small camera shake.
        yield return new WaitForSeconds(AnticipationTime);

        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_icePick_spawn_01");
        GameObject effect = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, Attack.BulletResource);
        effect.transform.position = GetPositionInBoard(indexCase);

        yield return new WaitForSeconds(0.08f);

        BaseGameEvent.ShakeCameraLittle();
        MainGameplay.Instance.Board.Cases[indexCase].DoDamage(GetDamage(Attack.AttackValue));
    }

    private Vector3 GetPositionInBoard(int index)
    {
        return MainGameplay.Instance.Board.Cases[index].transform.position;
    }
}
