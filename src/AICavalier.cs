/*
 * Runs a fixed loop for an enemy that hops across the board and hits each case it lands on. After
 * a 5 second delay, and while the enemy is alive, it jumps through the eight entries of points and
 * damages each case after landing. It then jumps back and is attackable only during the AttackCD
 * pause before the next round.
 */
using System.Collections;
using UnityEngine;

public class AICavalier : BaseAI
{
    public float JumpCD = 0.7f;
    public float AttackCD = 5.6f;
    public int Damage = 2;
    /// <summary>
    /// Consecutive points differ by a knight's move, for example (1,2) to (0,0). Together they
    /// cover every case of the 3 by 3 grid except the centre (1,1).
    /// </summary>
    private Vector2Int[] points = new Vector2Int[8]
    {
        new Vector2Int(1,2),  new Vector2Int(0,0),  new Vector2Int(2,1),  new Vector2Int(0,2), 
        new Vector2Int(1,0),  new Vector2Int(2,2),  new Vector2Int(0,1),  new Vector2Int(2,0)
    };

    public AICavalier(EnemyView enemy) : base(enemy)
    {
        var fieldData = enemy.Informations.AIParams;
        JumpCD = fieldData[0].FloatValue;
        AttackCD = fieldData[1].FloatValue;
        Damage = fieldData[2].IntValue;
    }

    protected override IEnumerator Start()
    {
        yield return new WaitForSeconds(5);

        while (m_enemy.IsAlive)
        {
            m_target = GetTarget();
            m_enemy.Attackable = false;

            foreach (var point in points)
            {
                var board = MainGameplay.Instance.Board;
                var boardCase = board.GetCaseAt(point.x, point.y);

                yield return JumpToCase(boardCase);
                yield return new WaitForSeconds(0.15f);

                boardCase.DoDamage(Damage);

                yield return new WaitForSeconds(JumpCD);
            }

            yield return JumpBack();

            yield return new WaitForSeconds(0.25f);

            m_enemy.Attackable = true;

            yield return new WaitForSeconds(AttackCD);
        }
    }
}
