/*
 * Runs a scorpion enemy that lobs a poison bomb from the enemy to a chosen case, then two more
 * from that case to its existing left and right neighbours. All three target markers are shown at
 * the start. AttackCase only starts BombDrop on MainGameplay and returns, and LaunchBomb tweens
 * each bomb, registers it with the current event and explodes it on arrival.
 */
using System.Collections;
using UnityEngine;

public class AIScorpionPoison : BaseAI
{
    public AIAttackDefinition Attack;

    public AIScorpionPoison(EnemyView enemy) : base(enemy)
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
        var position = m_enemy.transform.position;

        // The neighbours are looked up first so their markers show together with the centre
        // marker; a null neighbour gets neither a marker nor a bomb.
        var left = MainGameplay.Instance.Board.GetCaseAt(boardCase.X - 1, boardCase.Y);
        var right = MainGameplay.Instance.Board.GetCaseAt(boardCase.X + 1, boardCase.Y);
        CreateTarget(boardCase.transform.position, ResourcesFight.TargetAnimation, 2);
        if (left != null)
        {
            CreateTarget(left.transform.position, ResourcesFight.TargetAnimation, 2);
        }

        if (right != null)
        {
            CreateTarget(right.transform.position, ResourcesFight.TargetAnimation, 2);
        }

        yield return new WaitForSeconds(1.6f);

        if (m_enemy != null)
            m_enemy.PlayAction("Attack", false);
        // Timeline: the 2 s markers appear at 0, and the first bomb leaves at 2.1 s and explodes
        // at 2.4 s. The side bombs leave at 2.4 s and explode at 2.7 s, after the markers have
        // gone.
        yield return new WaitForSeconds(0.5f);

        // The bomb starts from the enemy position captured before the waits.
        MainGameplay.Instance.StartCoroutine(LaunchBomb(position, boardCase));
        yield return new WaitForSeconds(0.3f);

        if (left != null)
            MainGameplay.Instance.StartCoroutine(LaunchBomb(boardCase.transform.position, left));
        if (right != null)
            MainGameplay.Instance.StartCoroutine(LaunchBomb(boardCase.transform.position, right));
    }

    private IEnumerator LaunchBomb(Vector3 position, BoardCase boardCase)
    {
        var bomb = ResourcesManager.Instance.Instantiate<MoveableBombPoison>(ResourcesCollection.Fight, ResourcesFight.MoveableBombPoison);
        bomb.transform.position = position;
        bomb.BoardCase = boardCase;
        bomb.Damage = GetDamage(Attack.AttackValue);

        LeanTween.move(bomb.gameObject, boardCase.transform.position, 0.3f).setEaseInOutCubic();
        LeanTween.moveLocalY(bomb.Visual, 0.4f, 0.15f).setLoopPingPong(1);
        // Registers the bomb through AddGameplayGameObject on the current event, the same call
        // used for spawned scene objects elsewhere.
        MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(bomb.gameObject);
        yield return new WaitForSeconds(0.3f);
        bomb.Explode();
    }
}
