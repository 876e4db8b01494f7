/*
 * Makes an enemy that lobs bombs at chosen board cases. AttackCase only starts BombDrop on
 * MainGameplay and returns, so several drops can be in flight at once. BombDrop shows a marker on
 * the case, plays the attack, flies a bomb there and explodes it if a group or an item is present.
 */
using System.Collections;
using UnityEngine;

public class AICobra : BaseAI
{
    public AIAttackDefinition Attack;

    public AICobra(EnemyView enemy) : base(enemy)
    {
        var fieldData = enemy.Informations.AIParams;
        this.Attack = fieldData[0].AttackDefinition;
        this.ListActions = fieldData[1].ListSequenceActions;
    }

    protected override IEnumerator AttackCase(int index)
    {
        BoardCase boardCase = MainGameplay.Instance.Board.Cases[index];
        MainGameplay.Instance.StartCoroutine(BombDrop(boardCase));
        yield break;
    }

    private IEnumerator BombDrop(BoardCase boardCase)
    {
        // Unity's equality check treats a destroyed object as null, so a drop started after the
        // enemy is gone does nothing.
        if (m_enemy == null)
            yield break;

        // Captured before the waits, so the bomb starts from where the enemy was when the drop
        // began.
        var position = m_enemy.transform.position;

        var target = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.TargetAnimation);
        target.transform.position = boardCase.transform.position;
        // Timeline: the attack plays at 1.6 s, the bomb launches at 1.8 s, the explosion check
        // runs at 2.0 s, and the marker is removed at 2 s.
        Object.Destroy(target, 2);

        yield return new WaitForSeconds(1.6f);

        if (m_enemy != null)
            m_enemy.PlayAction("Attack", false);

        yield return new WaitForSeconds(0.2f);

        // Read before the bomb is placed, so the check below uses the item that was on the tile
        // beforehand.
        var item = boardCase.CurrentItemOnTile;
        var bomb = ResourcesManager.Instance.Instantiate<MoveableBomb>(ResourcesCollection.Fight, ResourcesFight.MoveableBomb);
        bomb.transform.position = position;
        bomb.Damage = GetDamage(Attack.AttackValue);
        bomb.Initialize(boardCase);

        LeanTween.move(bomb.gameObject, boardCase.transform.position, 0.3f).setEaseInOutCubic();
        // The visual rises by 0.4 and comes back once while the bomb travels.
        LeanTween.moveLocalY(bomb.Visual, 0.4f, 0.15f).setLoopPingPong(1);

        yield return new WaitForSeconds(0.2f);

        if (boardCase.CurrentGroup != null)
        {
            bomb.Explode(boardCase);
        }
        else if (item != null)
        {
            bomb.Explode(boardCase);
            Object.Destroy(item.gameObject);
        }
    }
}
