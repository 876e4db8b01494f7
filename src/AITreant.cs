/*
 * Runs a treant enemy that reads its attack definition, action sequence and marker delay from
 * AIParams. AttackAround turns an index into a board case and a horizontal direction. It starts
 * CreateSeveralTarget to mark up to three cases along that row, waits TimeAfterTarget, then spawns
 * five stick bullets stepping 0.25 units per shot along the direction. CreateBullet deals damage
 * only for the middle three shots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AITreant : BaseAI
{
    public AIAttackDefinition Attack;
    public float TimeAfterTarget = 1f;
    

    public AITreant(EnemyView enemy) : base(enemy)
    {
        List<FieldData> listData = enemy.Informations.AIParams;
        Attack = listData[0].AttackDefinition;
        ListActions = listData[1].ListSequenceActions;
        // Entry 0's FloatValue replaces the 1 second default. It is both the wait before the
        // sticks and the lifetime of each marker.
        TimeAfterTarget = listData[0].FloatValue;
    }

    protected override IEnumerator AttackAround(int index)
    {
        Vector2 direction = new Vector2();
        BoardCase boardCase = null;
        // Indexes 0 to 2 and 6 to 8 keep a zero direction, so every marker and stick stays on one
        // case. Indexes 3 to 5 point left, and 9 and above point right.
        if (index < 3)
        { }
        else if (index < 6)
        {
            direction = new Vector2(-1, 0);
        }
        else if (index >= 9)
        {
            direction = new Vector2(1, 0);
        }
        boardCase = MainGameplay.Instance.Board.GetCaseAroundFromIndex(index);
        MainGameplay.Instance.StartCoroutine(CreateSeveralTarget(boardCase, direction));

        yield return new WaitForSeconds(TimeAfterTarget);

        // The line starts a quarter unit behind the case, against the direction, so shot 0 lands
        // just before the case.
        Vector3 startPosition = boardCase.transform.position - new Vector3(direction.x, direction.y, 0) * 0.25f;
        // The waits shrink from 0.4 to 0.3, 0.2, 0.1 and about zero seconds, so the shots speed
        // up.
        float timeBetweenAttack = 0.4f;
        for (int indexAttack = 0; indexAttack < 5; indexAttack++)
        {
            // Only shots 1 to 3 deal damage; shots 0 and 4 only show a stick.
            bool doDamage = (indexAttack > 0 && indexAttack < 4);
            MainGameplay.Instance.StartCoroutine(CreateBullet(startPosition + new Vector3(indexAttack * 0.25f * direction.x, 0, 0), doDamage));
            yield return new WaitForSeconds(timeBetweenAttack);
            timeBetweenAttack -= 0.1f;
        }
    }

    private IEnumerator CreateSeveralTarget(BoardCase boardCase, Vector2 direction)
    {
        int initialX = boardCase.X;
        int currentY = boardCase.Y;
        for (int x = 0; x < 3; x++)
        {
            int currentX = initialX + x * (int)direction.x;
            // The row walk stops at the board edge, where GetCaseAt returns null.
            boardCase = MainGameplay.Instance.Board.GetCaseAt(currentX, currentY);
            if (boardCase == null)
                yield break;

            CreateTarget(boardCase.transform.position, ResourcesFight.TargetAnimation, TimeAfterTarget);
            yield return new WaitForSeconds(0.25f);
        }
        yield break;
    }

    private IEnumerator CreateBullet(Vector3 position, bool doDamage)
    {
        GameObject stick = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BulletTreant);
        stick.transform.position = position;

        if (doDamage)
        {
            yield return new WaitForSeconds(0.2f);

            // The damage goes to whichever case is nearest the stick 0.2 seconds after it appears.
            BoardCase boardCase = MainGameplay.Instance.Board.GetNearestCase(position);
            boardCase.DoDamage(GetDamage(Attack.AttackValue));
        }
    }
}
