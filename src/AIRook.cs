/*
 * Drives a rook enemy that charges down the board in straight lines. Attack1 picks the nearest row
 * ahead that holds a player group and slides down to it with MoveToY. It may then turn once
 * sideways with MoveToX toward the nearest group in that row, and finally drops off the bottom and
 * reappears at its start position. Each movement leg calls SetMove, which starts DamageRoutine so
 * CheckDamage runs every frame while m_moving is true. FreeCase, ActionOnCase and LockCase keep
 * m_currentCase, the board's Blocked flags and AIManager's cell locks following the rook.
 * BeforeStart must run before Attack1, because the exit distance uses m_caseDistance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIRook : BaseAI
{
    public AIAttackDefinition Attack;
    public float DelayTargetMove;
    public float MoveTimePerCase = 0.2f;
    public float WaitMove = 0.5f;

    /// <summary>
    /// Vertical gap between Cases[1] and Cases[0], measured in BeforeStart; it converts case counts
    /// into world units for the exit drop.
    /// </summary>
    private float m_caseDistance;
    /// <summary>
    /// The case LockCase last claimed. It is the origin for column distances in GetNextCol and for
    /// the Y used by the exit drop.
    /// </summary>
    private BoardCase m_currentCase;

    /// <summary>
    /// Extra case heights added to the current Y for the exit drop; see the final MoveToY in
    /// Attack1.
    /// </summary>
    private const float m_distanceMul = 3.8f;

    private bool m_moving;
    /// <summary>
    /// Units already hit during the current movement leg, so each unit is hit at most once per leg;
    /// SetMove(true) empties it.
    /// </summary>
    private readonly List<HeroView> m_unitsHit = new List<HeroView>();


    public AIRook(EnemyView enemy) : base(enemy)
    {
        var datas = enemy.Informations.AIParams;
        Attack = datas[0].AttackDefinition;
        ListActions = datas[1].ListSequenceActions;
        MoveTimePerCase = datas[0].FloatValue;
        WaitMove = datas[1].FloatValue;
        DelayTargetMove = datas[2].FloatValue;
    }

    public override void BeforeStart()
    {
        m_caseDistance = MainGameplay.Instance.Board.Cases[1].transform.position.y - MainGameplay.Instance.Board.Cases[0].transform.position.y;
    }

    protected override IEnumerator Attack1()
    {
        m_startPosition = m_enemy.transform.position;
        m_enemy.Attackable = false;
        // Starting at 3 means the first GetNextRow call accepts a group on any row with Y below 3.
        var currentRow = 3;
        BoardCase boardCase = null;
        var hasTurned = false;

        // At most three downward steps. Once hasTurned is set, the remaining iterations do
        // nothing, so the rook turns at most once before exiting.
        for (var i = 0; i < 3; i++)
        {
            if (hasTurned == false)
            {
                var newRow = GetNextRow(currentRow);
                if (newRow == -1) break;
                // Time scales with rows crossed: with MoveTimePerCase 0.2, going from row 3 to row
                // 2 takes 0.2 s and going from row 3 to row 1 takes 0.4 s.
                var time = (currentRow - newRow) * MoveTimePerCase;

                boardCase = MainGameplay.Instance.Board.GetCaseAt(m_enemy.CurrentCell, newRow);
                yield return MoveToY(boardCase, time);

                // A result of -1 means no other column in this row holds a group, so the rook
                // keeps its column and continues down.
                var col = GetNextCol(newRow);
                time = Mathf.Abs(m_currentCase.X - col) * MoveTimePerCase;

                if (col != -1)
                {
                    yield return new WaitForSeconds(0.2f);
                    boardCase = MainGameplay.Instance.Board.GetCaseAt(col, newRow);
                    yield return MoveToX(boardCase, time);
                    hasTurned = true;
                }

                currentRow = newRow;
                yield return new WaitForSeconds(WaitMove);
            }
        }

        // Relative drop of (3.8 + Y) case heights, timed at the same per-case rate. Example: at Y
        // 1 with m_caseDistance 1.5 and MoveTimePerCase 0.2, the rook moves 7.2 units down over
        // 0.96 s.
        yield return MoveToY(-((m_distanceMul + m_currentCase.Y) * m_caseDistance), MoveTimePerCase * (m_distanceMul + m_currentCase.Y));

        // The AIManager lock follows the CurrentCell reset to 1.
        AIManager.Instance.UnLockCell(m_enemy.CurrentCell);
        AIManager.Instance.LockCell(1);
        m_enemy.CurrentCell = 1;

        SoundsManager.PlaySound("event:/SFX/Enemy/rook/SFX_Rook_attack_end_01");
        yield return ReturnToStartPosition();

        m_enemy.Attackable = true;
    }

    private IEnumerator MoveToX(BoardCase boardCase, float time)
    {
        SoundsManager.PlaySound("event:/SFX/Enemy/rook/SFX_Rook_attack_start_01");
        // A negative value means the target lies to the right, and the sprite is then mirrored
        // with scale x -1; MoveToY restores the scale.
        var direction = m_enemy.transform.position.x - boardCase.transform.position.x;
        // The marker lasts DelayTargetMove plus the travel time, so it stays visible until the
        // rook arrives.
        CreateTarget(boardCase.transform.position, ResourcesFight.TargetNaval, DelayTargetMove + time);
        yield return new WaitForSeconds(DelayTargetMove);

        SoundsManager.PlaySound("event:/SFX/Enemy/rook/SFX_Rook_attack_step_01");
        m_enemy.SetState("AttackSide");
        SetMove(true);
        if (direction < 0) m_enemy.transform.localScale = new Vector3(-1, 1, 1);
        // The case being left is unblocked before the tween starts.
        FreeCase();

        LeanTween.moveX(m_enemy.gameObject, boardCase.transform.position.x, time).setEaseInSine();
        yield return new WaitForSeconds(time);

        SetMove(false);
        m_enemy.SetState("IdleSide");

        ActionOnCase(boardCase);
    }

    private IEnumerator MoveToY(BoardCase boardCase, float time)
    {
        m_enemy.transform.localScale = new Vector3(1, 1, 1);
        CreateTarget(boardCase.transform.position, ResourcesFight.TargetNaval, DelayTargetMove + time);
        yield return new WaitForSeconds(DelayTargetMove);

        SoundsManager.PlaySound("event:/SFX/Enemy/rook/SFX_Rook_attack_start_01");
        m_enemy.SetState("Attack");
        SetMove(true);
        FreeCase();

        LeanTween.moveY(m_enemy.gameObject, boardCase.transform.position.y, time).setEaseInSine();
        yield return new WaitForSeconds(time);

        SetMove(false);
        m_enemy.SetState("Idle");

        ActionOnCase(boardCase);
    }

    /// <summary>
    /// Relative variant that moves by y from the current position. It shows no marker and calls no
    /// ActionOnCase, so the rook claims no case; it is used for the exit.
    /// </summary>
    private IEnumerator MoveToY(float y, float time)
    {
        m_enemy.transform.localScale = new Vector3(1, 1, 1);
        SoundsManager.PlaySound("event:/SFX/Enemy/rook/SFX_Rook_attack_start_01");
        m_enemy.SetState("Attack");
        SetMove(true);
        FreeCase();

        LeanTween.moveY(m_enemy.gameObject, m_enemy.transform.position.y + y, time).setEaseInSine();
        yield return new WaitForSeconds(time);

        SetMove(false);
        m_enemy.SetState("Idle");
    }

    private IEnumerator DamageRoutine()
    {
        // Polls once per frame until SetMove(false). Each leg starts its own routine.
        while (m_moving)
        {
            CheckDamage();
            yield return new WaitForEndOfFrame();
        }
    }

    protected override IEnumerator ReturnToStartPosition()
    {
        yield return new WaitForSeconds(0.2f);
        // The sprite is raised 2 units and the body snapped to the start, then the sprite drops
        // back to 0 over 0.2 s with a big camera shake as a landing.
        m_enemy.SpriteRenderer.transform.localPosition = new Vector3(0, 2, 0);
        m_enemy.transform.position = m_startPosition;

        LeanTween.moveLocalY(m_enemy.SpriteRenderer.gameObject, 0, 0.2f);

        BaseGameEvent.ShakeCameraBig(0.2f);
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Moves the AIManager lock from the previous column to boardCase.X, since CurrentCell stores a
    /// column. It destroys any item on the tile, then claims the case.
    /// </summary>
    private void ActionOnCase(BoardCase boardCase)
    {
        AIManager.Instance.UnLockCell(m_enemy.CurrentCell);
        AIManager.Instance.LockCell(boardCase.X);
        m_enemy.CurrentCell = boardCase.X;
        if (boardCase.CurrentItemOnTile != null)
        {
            Object.Destroy(boardCase.CurrentItemOnTile.gameObject);
        }

        LockCase(boardCase);
    }

    /// <summary>
    /// Example: with the rook at X 1 and groups at columns 0 and 2 of the row, both are at distance
    /// 1. The strict &lt; in the loop keeps column 0, the first one found. The same column
    /// (distance 0) is skipped, and 10 is only a starting bound.
    /// </summary>
    private int GetNextCol(int currentRow)
    {
        var cols = new List<int>();
        for (var i = 0; i < 3; i++)
        {
            var boardCase = MainGameplay.Instance.Board.GetCaseAt(i, currentRow);
            if (m_currentCase == boardCase || boardCase == null) continue;
            if (boardCase.CurrentGroup != null)
            {
                cols.Add(boardCase.CurrentGroup.GetCase().X);
            }
        }

        var nearestDistance = -1;
        var minDistance = 10;
        var result = -1;
        foreach (var col in cols)
        {
            nearestDistance = Mathf.Abs(m_currentCase.X - col);
            if (nearestDistance <= 0 || result == m_enemy.CurrentCell) continue;
            if (nearestDistance < minDistance)
            {
                minDistance = nearestDistance;
                result = col;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the largest Y among group cases strictly below currentRow, which is the nearest row
    /// ahead. Example: groups at Y 0 and 2 with currentRow 3 return 2. It returns -1 when no group
    /// qualifies.
    /// </summary>
    private int GetNextRow(int currentRow)
    {
        var rows = new List<int>();

        foreach (var group in MainGameplay.Instance.PlayerGroups)
        {
            if (group.GetCase().Y < currentRow)
            {
                rows.Add(group.GetCase().Y);
            }
        }

        if (rows.Count == 0) return -1;

        rows.Sort();
        return rows[rows.Count - 1];
    }

    private void FreeCase()
    {
        if (m_currentCase != null)
        {
            m_currentCase.Blocked = false;
        }
    }

    private void LockCase(BoardCase boardCase)
    {
        // If the case is already Blocked nothing changes, and m_currentCase keeps pointing at the
        // previous case.
        if (boardCase == null) return;
        if (boardCase.Blocked == false)
        {
            boardCase.Blocked = true;
            m_currentCase = boardCase;
        }
    }

    private void SetMove(bool state)
    {
        m_moving = state;
        if (state)
        {
            m_unitsHit.Clear();
            // Runs on MainGameplay, so the damage loop is not tied to this AI's own coroutine.
            MainGameplay.Instance.StartCoroutine(DamageRoutine());
        }
    }

    private void CheckDamage()
    {
        var cameraShake = false;
        foreach (var unit in MainGameplay.Instance.PlayerUnits)
        {
            if (unit.GetGroup().CanAvoidAttack == true) continue;
            if (m_unitsHit.Contains(unit)) continue;

            var direction = m_enemy.transform.position - unit.transform.position;
            direction.z = 0;
            var sqrDistance = direction.sqrMagnitude;
            // 0.0064 is 0.08 squared, so a unit is hit within 0.08 world units in the XY plane; z
            // was zeroed above.
            if (sqrDistance < 0.0064f)
            {
                unit.Hit(GetDamage(Attack.AttackValue), HitType.FightNormal);
                // Each hit unit's group is flung to a free case over 0.3 s.
                unit.GetGroup().MoveFly(MainGameplay.Instance.Board.GetFreeCase(), 0.3f);
                m_unitsHit.Add(unit);
                cameraShake = true;
            }
        }

        // At most one little shake per frame, however many units are hit.
        if (cameraShake)
        {
            BaseGameEvent.ShakeCameraLittle(0.2f);
        }
    }
}
