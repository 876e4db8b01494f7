/*
 * Runs a pawn enemy that hops down the board. Attack1 hops through rows 2, 1 and 0 of its current
 * column. After the first hop it prefers an adjacent column holding a hero group, left before
 * right. Each landing clears the tile item, damages the group and flings it to a free case. Four
 * further hops by m_caseSize leave the grid before the pawn drops back at its start. LockCase
 * blocks each case it lands on, and FreeCase unblocks it before the next jump.
 */
using System.Collections.Generic;
using TeamUtility.IO;
using UnityEngine;

public class AIPawn : BaseAI {
    public AIAttackDefinition Attack;

    private BoardCase m_currentCase;

    /// <summary>
    /// Vertical distance between the first two board cases, used as the step for the off-grid hops.
    /// </summary>
    private float m_caseSize;

    public float CheckDelay = .5f;
    public float NoTargetDelay = .5f;
    public float OutOfGridDelay = .5f;

    public AIPawn(EnemyView enemy) : base(enemy) {
        List<FieldData> fieldDatas = enemy.Informations.AIParams;

        Attack = fieldDatas[0].AttackDefinition;
        ListActions = fieldDatas[1].ListSequenceActions;

        // Entries 0 to 2 of AIParams supply the delays; at least three entries are needed.
        CheckDelay = fieldDatas[0].FloatValue;
        NoTargetDelay = fieldDatas[1].FloatValue;
        OutOfGridDelay = fieldDatas[2].FloatValue;
    }

    public override void BeforeStart() {
        m_caseSize = MainGameplay.Instance.Board.Cases[1].transform.position.y - MainGameplay.Instance.Board.Cases[0].transform.position.y;
    }

    protected override System.Collections.IEnumerator Attack1() {
        m_enemy.Attackable = false;

        m_startPosition = m_enemy.transform.position;
        // Restored at the end so later attacks start from the original column.
        int startCurrentCell = m_enemy.CurrentCell;

        // i is the row; GetCaseAt takes column then row, as the adjacent lookups show.
        for (int i = 2; i >= 0; i--) {
            bool useAdjacentCase = false;

            BoardCase nextCase = MainGameplay.Instance.Board.GetCaseAt(m_enemy.CurrentCell, i);

            // Left is tried first; right is checked only when left is missing or empty.
            BoardCase adjacentCase = MainGameplay.Instance.Board.GetCaseAt(nextCase.X + -1, nextCase.Y);
            if (adjacentCase != null && adjacentCase.CurrentGroup != null) {
                useAdjacentCase = true;
            } else {
                adjacentCase = MainGameplay.Instance.Board.GetCaseAt(nextCase.X + 1, nextCase.Y);
                if (adjacentCase != null && adjacentCase.CurrentGroup != null) {
                    useAdjacentCase = true;
                }
            }

            // The first hop, at row 2, always stays in the column. With the pawn in column 1 and a
            // group at (0, 1), the second hop lands on (0, 1), CurrentCell becomes 0 and row 0 is
            // looked up from column 0.
            if (i != 2 && useAdjacentCase) {
                yield return JumpTo(adjacentCase);

                CheckDamage(adjacentCase);

                m_enemy.CurrentCell = adjacentCase.X;
            } else {
                // Only straight hops pause for NoTargetDelay before jumping.
                yield return new WaitForSeconds(NoTargetDelay);

                yield return JumpTo(nextCase);

                CheckDamage(nextCase);

                m_enemy.CurrentCell = nextCase.X;
            }

            yield return new WaitForSeconds(CheckDelay);
        }

        // Each step moves by m_caseSize in negative y, four cases in all, with no case locked.
        for (int i = 0; i < 4; i++) {
            yield return JumpTo(new Vector3(m_enemy.transform.position.x, m_enemy.transform.position.y - m_caseSize, 0f));

            yield return new WaitForSeconds(OutOfGridDelay);
        }

        FreeCase();
        yield return ReturnToStartPosition();

        m_enemy.CurrentCell = startCurrentCell;
        m_enemy.Attackable = true;
    }

    /// <summary>
    /// Releases the held case, marks the target for 0.7 s, then tweens for 0.5 s to 0.02 below and
    /// left of the case centre. The case is locked only on landing.
    /// </summary>
    protected System.Collections.IEnumerator JumpTo(BoardCase boardCase) {
        FreeCase();

        m_enemy.PlayAction("Attack");

        CreateTarget(boardCase.transform.position, ResourcesFight.TargetNaval, 0.7f);

        yield return new WaitForSeconds(0.2f);

        LeanTween.moveX(m_enemy.gameObject, boardCase.transform.position.x - .02f, .5f).setEaseInOutCubic();
        LeanTween.moveY(m_enemy.gameObject, boardCase.transform.position.y - .02f, .5f).setEaseInOutCubic();

        yield return new WaitForSeconds(0.5f);

        LockCase(boardCase);
    }

    /// <summary>
    /// Releases any held case but locks nothing, since the point may lie off the grid.
    /// </summary>
    protected System.Collections.IEnumerator JumpTo(Vector3 pos) {
        FreeCase();

        m_enemy.PlayAction("Attack");

        yield return new WaitForSeconds(0.2f);

        LeanTween.moveX(m_enemy.gameObject, pos.x, .5f).setEaseInOutCubic();
        LeanTween.moveY(m_enemy.gameObject, pos.y, .5f).setEaseInOutCubic();

        yield return new WaitForSeconds(0.5f);
    }

    private void FreeCase() {
        if (m_currentCase != null) {
            m_currentCase.Blocked = false;
            m_currentCase = null;
        }
    }

    private void LockCase(BoardCase boardCase) {
        // A null case leaves the pawn holding nothing, as FreeCase already cleared it.
        if (boardCase == null) {
            return;
        }

        // An already blocked case is not taken, and the pawn holds no case.
        if (boardCase.Blocked == false) {
            boardCase.Blocked = true;
            m_currentCase = boardCase;
        }
    }

    /// <summary>
    /// Snaps the enemy to m_startPosition with its sprite 2 units up locally. The sprite then falls
    /// to its base over 0.3 s, ending with a big shake.
    /// </summary>
    protected override System.Collections.IEnumerator ReturnToStartPosition() {
        m_enemy.PlayAction("Attack");

        yield return new WaitForSeconds(0.3f);

        m_enemy.SpriteRenderer.transform.localPosition = new Vector3(0, 2f, 0);
        m_enemy.transform.position = m_startPosition;
        
        LeanTween.moveLocalY(m_enemy.SpriteRenderer.gameObject, 0f, 0.3f).setEaseInSine();

        yield return new WaitForSeconds(0.3f);

        BaseGameEvent.ShakeCameraBig();
    }

    private void CheckDamage(BoardCase targetCase) {
        // Any item on the tile is destroyed whether or not a group is there.
        if (targetCase.CurrentItemOnTile != null) {
            GameObject.Destroy(targetCase.CurrentItemOnTile.gameObject);
        }

        if (targetCase.CurrentGroup != null) {
            // Damage applies only when the case accepts it, but the group is still flung whenever
            // a free case exists.
            if (targetCase.CanDamage(GetDamage(Attack.AttackValue, false))) {
                targetCase.DoDamage(GetDamage(Attack.AttackValue, false));
            }

            BoardCase teleportCase = MainGameplay.Instance.Board.GetFreeCase();

            if (teleportCase != null) {
                targetCase.CurrentGroup.MoveFly(teleportCase, 0.3f);
            }
        }
    }
}
