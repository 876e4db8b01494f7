/*
 * Runs a spider enemy whose settings come from the enemy's AIParams list: entry 0 supplies the
 * attack definition and entry 1 the action sequence that Start hands to the base phase loop.
 * Attack2 plays the enemy's attack animation, waits, then throws one bullet straight down. Attack1
 * picks one of board cases 2, 5 or 8 and starts BombDrop on MainGameplay. BombDrop marks that case
 * and the two cases below it, then starts LaunchBomb three times, 0.3 seconds apart: the first
 * bomb flies from the enemy and the next two from the chosen case.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AISpider : BaseAI
{
    public AIAttackDefinition Attack;
    
    public AISpider(EnemyView enemy) : base(enemy)
    {
        // AIParams must hold at least two entries, because indexes 0 and 1 are read without a
        // count check.
        List<FieldData> listData = enemy.Informations.AIParams;
        Attack = listData[0].AttackDefinition;
        ListActions = listData[1].ListSequenceActions;
    }

    protected override IEnumerator Start()
    {
        yield return PhaseAIBehavior(ListActions, 50, false);
    }

    protected override IEnumerator Attack2()
    {
        m_enemy.Attack();
        yield return new WaitForSeconds(0.6f);
        // The bullet is aimed along (0, -1), and its damage is scaled through GetDamage. Its speed
        // is set after creation, from the same attack definition.
        Bullet cocoon = ThrowBullet(Attack.BulletResource, GetDamage(Attack.AttackValue), new Vector2(0f, -1f), -0.2f);
        cocoon.Speed = Attack.BulletSpeed;
    }

    protected override IEnumerator Attack1()
    {
        // Integer Random.Range excludes the upper bound, so index is 0, 1 or 2, and the switch
        // maps it to case 2, 5 or 8.
        int index = Random.Range(0, 3);
        switch (index)
        {
            case 0: index = 2; break;
            case 1: index = 5; break;
            case 2: index = 8; break;
        }
        BoardCase boardEntry = MainGameplay.Instance.Board.Cases[index];
        // The coroutine is started on MainGameplay rather than yielded, so Attack1 ends at once
        // while the bombs play out on their own.
        MainGameplay.Instance.StartCoroutine(BombDrop(boardEntry));
        yield break;
    }

    private IEnumerator BombDrop(BoardCase boardCase)
    {
        if (m_enemy == null)
            yield break;

        Vector3 startPosition = m_enemy.transform.position;
        // These are the cases one and two steps lower in Y in the same column; a case at Y 2 gives
        // rows 1 and 0.
        BoardCase midRow = MainGameplay.Instance.Board.GetCaseAt(boardCase.X, boardCase.Y - 1);
        BoardCase lastRow = MainGameplay.Instance.Board.GetCaseAt(boardCase.X, boardCase.Y - 2);
        CreateTarget(boardCase.transform.position, ResourcesFight.TargetAnimation, 2f);
        CreateTarget(midRow.transform.position, ResourcesFight.TargetAnimation, 2f);
        CreateTarget(lastRow.transform.position, ResourcesFight.TargetAnimation, 2f);
        // Bombs launch at 1.3, 1.6 and 1.9 seconds after the markers appear, and each explodes 0.3
        // seconds after its launch.
        yield return new WaitForSeconds(1.3f);
        MainGameplay.Instance.StartCoroutine(LaunchBomb(startPosition, boardCase));
        yield return new WaitForSeconds(0.3f);
        if (midRow != null)
            MainGameplay.Instance.StartCoroutine(LaunchBomb(boardCase.transform.position, midRow));

        yield return new WaitForSeconds(0.3f);
        if (lastRow != null)
            MainGameplay.Instance.StartCoroutine(LaunchBomb(boardCase.transform.position, lastRow));
        
        yield break;
    }

    private IEnumerator LaunchBomb(Vector3 position, BoardCase boardCase)
    {
        MoveableBombPoison bomb = ResourcesManager.Instance
            .Instantiate<MoveableBombPoison>(ResourcesCollection.Fight, ResourcesFight.MoveableBombPoison);
        bomb.transform.position = position;
        bomb.BoardCase = boardCase;
        // The 0.3 second move matches the wait before Explode, so the bomb bursts as it arrives,
        // while the Visual child hops up 0.4 units and back.
        LeanTween.move(bomb.gameObject, boardCase.transform.position, 0.3f).setEaseInOutCubic();
        LeanTween.moveLocalY(bomb.Visual, 0.4f, 0.15f).setLoopPingPong(1);
        yield return new WaitForSeconds(0.3f);
        bomb.Explode();
    }
}
