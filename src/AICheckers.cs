/*
 * Runs an attack that drops three checker pieces onto the board and waits for all of them to
 * leave. Attack1 picks columns 0 to 2 in random order without repeats and spawns a piece on row 2
 * of each, passing a callback. Each callback decrements m_onBoardCount, and the enemy returns to
 * Idle only when the count reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AICheckers : BaseAI
{
    public AIAttackDefinition Attack;
    public float DelayPieceSpawn;
    public float DelayFirstCase = 1;
    public float DelayJumpPiece;
    public float DelayStartPiece;
    private int m_onBoardCount;

    public AICheckers(EnemyView enemy) : base(enemy)
    {
        var fieldData = enemy.Informations.AIParams;
        this.Attack = fieldData[0].AttackDefinition;
        this.ListActions = fieldData[1].ListSequenceActions;

        DelayPieceSpawn = fieldData[0].FloatValue;
        DelayJumpPiece = fieldData[1].FloatValue;
        DelayStartPiece = fieldData[2].FloatValue;
        DelayFirstCase = fieldData[3].FloatValue;
    }

    protected override IEnumerator Attack1()
    {
        m_enemy.SetState("Idle_Empty");

        m_enemy.PlayAction("Throw", false);
        yield return new WaitForSeconds(0.8f);

        // Set before any piece is spawned, so a piece that leaves during the spawn delays is still
        // counted down.
        m_onBoardCount = 3;
        var indexes = new List<int>() { 0, 1, 2 };
        var index = 0;
        for (int i = 0; i < 3; i++)
        {
            // Removing the chosen value makes the three pieces land on three distinct columns, for
            // example 2, 0, 1.
            index = indexes[Random.Range(0, indexes.Count)];
            indexes.Remove(index);
            var piece = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BulletCheckers).GetComponent<BulletCheckers>();
            piece.DelayFirstCase = DelayFirstCase;
            piece.DelayJump = DelayJumpPiece;
            piece.DelayStart = DelayStartPiece;
            piece.Initialize(OnBoardLeave, MainGameplay.Instance.Board.GetCaseAt(index, 2), GetDamage(Attack.AttackValue));
            yield return new WaitForSeconds(DelayPieceSpawn);
        }

        // Polled once per frame; the coroutine does not continue until OnBoardLeave has run three
        // times.
        while (m_onBoardCount > 0)
        {
            yield return new WaitForEndOfFrame();
        }

        m_enemy.SetState("Idle");
        m_enemy.PlayAction("Landing", false);
    }

    private void OnBoardLeave()
    {
        m_onBoardCount--;
    }
}
