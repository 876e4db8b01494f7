/*
 * Runs a scorpion enemy whose per-case attack lobs a poison bomb from the enemy to the chosen
 * case, then two more from that case to its left and right neighbours. AttackCase only starts
 * BombDrop on MainGameplay and returns at once, so the bomb timing does not hold up the attack
 * sequence. LaunchBomb tweens each bomb to its case and explodes it on arrival.
 */
using System.Collections;
using UnityEngine;

public class AIScorpionPike : BaseAI
{
    public AIAttackDefinition Attack;

    public AIScorpionPike(EnemyView enemy) : base(enemy)
    {
        var datas = enemy.Informations.AIParams;
        Attack = datas[0].AttackDefinition;
        ListActions = datas[1].ListSequenceActions;
    }

    protected override IEnumerator AttackCase(int index)
    {
        var boardCase = MainGameplay.Instance.Board.Cases[index];
        MainGameplay.Instance.StartCoroutine(BombDrop(boardCase));
        yield break;
    }

    private IEnumerator BombDrop(BoardCase boardCase)
    {
        if (m_enemy == null) yield break;
        // The launch point is captured before the waits, so the first bomb leaves from where the
        // enemy stood at the start.
        var position = m_enemy.transform.position;
        var target = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.TargetAnimation);
        target.transform.position = boardCase.transform.position;
        Object.Destroy(target, 2);
        yield return new WaitForSeconds(1.6f);
        // m_enemy is checked again after the wait. If it is null only the animation is skipped and
        // the bombs still fire.
        if (m_enemy != null)
            m_enemy.PlayAction("Attack", false);
        yield return new WaitForSeconds(0.2f);
        MainGameplay.Instance.StartCoroutine(LaunchBomb(position, boardCase));
        // Timeline: the marker appears at 0, the animation plays at 1.6 s, and the first bomb
        // leaves at 1.8 s and explodes at 2.1 s. The side bombs leave the case at that same moment
        // and explode at 2.4 s.
        yield return new WaitForSeconds(0.3f);
        var boardCaseLeft = MainGameplay.Instance.Board.GetCaseAt(boardCase.X - 1, boardCase.Y);
        // A null neighbour skips that side's bomb.
        if (boardCaseLeft != null)
            MainGameplay.Instance.StartCoroutine(LaunchBomb(boardCase.transform.position, boardCaseLeft));
        var boardCaseRight = MainGameplay.Instance.Board.GetCaseAt(boardCase.X + 1, boardCase.Y);
        if (boardCaseRight != null)
            MainGameplay.Instance.StartCoroutine(LaunchBomb(boardCase.transform.position, boardCaseRight));
    }

    private IEnumerator LaunchBomb(Vector3 position, BoardCase boardCase)
    {
        var bomb = ResourcesManager.Instance.Instantiate<MoveableBombPoison>(ResourcesCollection.Fight, ResourcesFight.MoveableBombPoison);
        bomb.transform.position = position;
        bomb.BoardCase = boardCase;
        bomb.Damage = GetDamage(Attack.AttackValue);

        LeanTween.move(bomb.gameObject, boardCase.transform.position, 0.3f).setEaseInOutCubic();
        // The visual hops 0.4 up and back, 0.15 s each way, matching the 0.3 s flight.
        LeanTween.moveLocalY(bomb.Visual, 0.4f, 0.15f).setLoopPingPong(1);

        yield return new WaitForSeconds(0.3f);
        bomb.Explode();
    }
}
