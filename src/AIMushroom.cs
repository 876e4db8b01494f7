/*
 * Drops poison bombs on chosen board cases. AttackCase starts PlayAttack on MainGameplay for each
 * index, so several drops can overlap. PlayAttack shows a target marker, waits TargetDuration,
 * spawns a bomb 2 units above the case, tweens it down for 0.5 s and explodes it.
 */
using System.Collections.Generic;
using TeamUtility.IO;
using UnityEngine;

public class AIMushroom : BaseAI {
    public AIAttackDefinition Attack;
    public float TargetDuration = 1f;

    public AIMushroom(EnemyView enemy) : base(enemy) {
        List<FieldData> fieldDatas = enemy.Informations.AIParams;

        Attack = fieldDatas[0].AttackDefinition;
        ListActions = fieldDatas[1].ListSequenceActions;
        // TargetDuration shares entry 0 with the attack definition. The constructor needs at least
        // two AIParams entries.
        TargetDuration = fieldDatas[0].FloatValue;
    }

    protected override System.Collections.IEnumerator AttackCase(int index) {
        BoardCase boardCase = MainGameplay.Instance.Board.Cases[index];

        MainGameplay.Instance.StartCoroutine(PlayAttack(boardCase));

        yield break;
    }

    protected override System.Collections.IEnumerator AnimationAttack1() {
        m_enemy.PlayAction("Attack");

        yield return new WaitForSeconds(0.5f);
    }

    private System.Collections.IEnumerator PlayAttack(BoardCase boardCase) {
        // The marker outlives the wait by 0.1 s so it is still visible when the bomb appears. With
        // TargetDuration 1, the marker lasts 1.1 s, the bomb spawns at 1.0 s and explodes at 1.5
        // s.
        CreateTarget(boardCase.transform.position, ResourcesFight.TargetAnimation, TargetDuration + .1f);

        yield return new WaitForSeconds(TargetDuration);                

        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_poisonBall_fall_01");

        MoveableBombPoison bomb = ResourcesManager.Instance.Instantiate<MoveableBombPoison>(ResourcesCollection.Fight, ResourcesFight.MoveableBombPoison);

        bomb.transform.position = boardCase.transform.position + new Vector3(0f, +2f, 0f);
        bomb.BoardCase = boardCase;
        // Damage and target case must be set before Explode is called at the end of the fall.
        bomb.Damage = GetDamage(Attack.AttackValue, false);        

        LeanTween.moveY(bomb.gameObject, boardCase.transform.position.y, 0.5f).setEaseInCubic();

        // This wait equals the tween length, so the explosion fires as the bomb reaches the case.
        yield return new WaitForSeconds(0.5f);

        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_poisonSplat_01");

        bomb.Explode();
    }
}
