/*
 * Enemy AI that lobs a bomb onto a chosen case after a telegraph of about 1.8 s. AttackCase only
 * starts BombDrop on MainGameplay and returns at once, so the bomb finishes independently of the
 * AI sequence. For the same reason, BombDrop guards against the enemy no longer existing.
 */
using System.Collections;
using UnityEngine;

public class AIIceBomber : BaseAI {
    public AIAttackDefinition Attack;
    public AIIceBomber(EnemyView enemy) : base(enemy)
    {
        var data = enemy.Informations.AIParams;
        Attack = data[0].AttackDefinition;
        ListActions = data[1].ListSequenceActions;
    }
    protected override IEnumerator AttackCase(int index)
    {
        BoardCase boardCase = MainGameplay.Instance.Board.Cases[index];
        MainGameplay.Instance.StartCoroutine( BombDrop(boardCase));
        yield break;
    }

    IEnumerator BombDrop(BoardCase boardCase)
    {
        if (m_enemy == null)
            yield break;

        // The launch point is captured now, so the bomb still starts from here if the enemy is
        // destroyed during the waits.
        Vector3 enemyStartPosition = m_enemy.transform.position;
        GameObject target = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.TargetAnimation);
        target.transform.position = boardCase.transform.position;
        GameObject.Destroy(target, 2);

        yield return new WaitForSeconds(1.6f);
        if (m_enemy != null)
            m_enemy.PlayAction("Attack", false);

        yield return new WaitForSeconds(0.2f);


        BaseBoardItem item = boardCase.CurrentItemOnTile;

        MoveableBomb bomb = ResourcesManager.Instance.Instantiate<MoveableBomb>(ResourcesCollection.Fight, Attack.BulletResource);
        bomb.Damage = GetDamage(Attack.AttackValue);
        bomb.transform.position = enemyStartPosition;
        bomb.Initialize(boardCase, false);

        LeanTween.move(bomb.gameObject, boardCase.transform.position, 0.3f).setEaseInOutCubic();
        // The visual rises 0.4 locally and comes back, 0.15 s each way, while the whole bomb
        // travels for 0.3 s.
        LeanTween.moveLocalY(bomb.Visual, 0.4f, 0.15f).setLoopPingPong(1);

        yield return new WaitForSeconds(0.2f);

        // After 0.2 s of the 0.3 s flight, the bomb explodes if a hero group is on the case. It
        // also explodes if an item was captured on the case, and that item is then destroyed. On
        // an empty case nothing explodes here.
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
