/*
 * Has an enemy drop a bomb onto a chosen board case. AttackCase skips cases that hold a
 * BlockableBoardItem and starts BombDrop on MainGameplay. BombDrop shows a target marker and plays
 * the attack action. It then flies a bomb from the enemy's earlier position onto the case and
 * explodes it there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Lean.Pool;
using UnityEngine.Assertions.Must;

public class AIBomberBee : BaseAI
{
    public AIAttackDefinition Attack;

    public AIBomberBee(EnemyView enemy) : base(enemy)
    {
        List<FieldData> fieldData = enemy.Informations.AIParams;

        Attack = fieldData[0].AttackDefinition;
        ListActions = fieldData[1].ListSequenceActions;
    }

    protected override IEnumerator AttackCase(int index)
    {
        BoardCase boardCase = MainGameplay.Instance.Board.Cases[index];

        if(boardCase != null && boardCase.CurrentItemOnTile is BlockableBoardItem)
        {
            yield break;
        }

        MainGameplay.Instance.StartCoroutine(BombDrop(boardCase));
    }

    private IEnumerator BombDrop(BoardCase boardCase)
    {
        // The enemy may be gone by the time a drop runs, so its reference is checked here and
        // again after the first wait.
        if (m_enemy == null)
        {
            yield break;
        }

        if (boardCase == null)
        {
            yield break;
        }

        // The launch point is captured now, before the 1.8 seconds of waits, so the bomb starts
        // where the enemy was at this moment.
        Vector3 position = m_enemy.transform.position;
        GameObject target = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.TargetAnimation);
        target.transform.position = boardCase.transform.position;
        GameObject.Destroy(target, 2f);

        yield return new WaitForSeconds(1.6f);

        if (m_enemy != null)
        {
            m_enemy.PlayAction("Attack", false);
        }

        yield return new WaitForSeconds(0.2f);

        // The tile's item is read before the bomb is initialized on the case. It is destroyed
        // after the blast when no group stands there.
        BaseBoardItem item = boardCase.CurrentItemOnTile;
        MoveableBomb bomb = ResourcesManager.Instance.Instantiate<MoveableBomb>(ResourcesCollection.Fight, Attack.BulletResource);
        AddGameplayGameObject(bomb.gameObject);

        bomb.Damage = GetDamage(Attack.AttackValue);
        bomb.transform.position = position;

        bomb.Initialize(boardCase, false);
        LeanTween.move(bomb.gameObject, boardCase.transform.position, 0.3f).setEaseInOutCubic();
        LeanTween.moveLocalY(bomb.Visual, 0.4f, 0.15f).setLoopPingPong(1);

        yield return new WaitForSeconds(0.2f);

        // The explosion comes 0.2 seconds in, before the 0.3 second flight ends, and only when a
        // group or an item is on the case; otherwise this code does not explode the bomb.
        if (boardCase.CurrentGroup != null)
        {
            bomb.Explode(boardCase);
        }
        else if (item != null)
        {
            bomb.Explode(boardCase);
            GameObject.Destroy(item.gameObject);
        }
    }
}
