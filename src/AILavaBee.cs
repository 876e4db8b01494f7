/*
 * Enemy AI for the lava board that bombs single cases: AttackCase launches BombDrop on
 * MainGameplay's coroutine runner and returns at once, so the attack sequence does not wait for
 * the bomb to land.
 */
using System.Collections.Generic;
using UnityEngine;

public class AILavaBee : BaseAI
{
    public AIAttackDefinition Attack;

    public AILavaBee(EnemyView enemy) : base(enemy)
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

    protected override System.Collections.IEnumerator AttackCase(int index)
    {
        BoardCase boardCase = MainGameplay.Instance.Board.Cases[index];

        MainGameplay.Instance.StartCoroutine(BombDrop(boardCase));

        yield break;
    }

    /// <summary>
    /// Timeline: target marker (removed after 2 s), 1.6 s wait, attack animation and sound, 0.2 s,
    /// bomb spawned at the enemy position read before the waits, 0.3 s eased flight with a hop on
    /// its visual, then 0.2 s before any explosion.
    /// </summary>
    private System.Collections.IEnumerator BombDrop(BoardCase boardCase)
    {
        if(m_enemy == null || boardCase == null)
        {
            yield break;
        }

        Vector3 pos = m_enemy.transform.position;

        GameObject target = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.TargetAnimation);
        target.transform.position = boardCase.transform.position;

        GameObject.Destroy(target, 2.0f);

        yield return new WaitForSeconds(1.6f);

        if(m_enemy != null)
        {
            m_enemy.PlayAction("Attack", false);
        }

        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Bee_attack_01");

        yield return new WaitForSeconds(0.2f);

        // Read before the bomb lands; the bomb explodes only when the case holds a group or this
        // item, and the item is then destroyed.
        BaseBoardItem item = boardCase.CurrentItemOnTile;

        MoveableBomb bomb = ResourcesManager.Instance.Instantiate<MoveableBomb>(ResourcesCollection.Fight, ResourcesFight.MoveableBombLava);
        bomb.Damage = GetDamage(Attack.AttackValue, false);
        bomb.transform.position = pos;
        MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(bomb.gameObject);

        bomb.Initialize(boardCase, false);

        LeanTween.move(bomb.gameObject, boardCase.transform.position, 0.3f).setEaseInOutCubic();
        LeanTween.moveLocalY(bomb.Visual, 0.4f, 0.15f).setLoopPingPong(1);

        yield return new WaitForSeconds(0.2f);

        if(boardCase.CurrentGroup != null)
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
