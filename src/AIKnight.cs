/*
 * Drives an enemy that leaps from board case to board case JumpCount times, then jumps back to its
 * start position. Attack1 picks a direction from the enemy's CurrentCell and walks the
 * m_targetCases table, handing each destination to JumpTo. Each JumpTo turns the sprite, releases
 * the last blocked case, marks and tweens to the target, damages and ejects any group, then blocks
 * the landing case. m_currentCase links SetAnimDirection, FreeCase and LockCase across jumps, and
 * ReturnToStartPosition clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIKnight : BaseAI
{
    public AIAttackDefinition Attack;

    public float JumpDelay = 0.5f;
    public int JumpCount = 3;

    private enum Direction
    {
        ClockWise = 0,
        AntiClockWise = 1,
    }

    private Direction directionIndex;

    /// <summary>
    /// Keyed by board case index, or -1 for the start used when CurrentCell is neither 0 nor 2;
    /// each value holds two next cases, indexed by Direction. Filled with Dictionary.Add in
    /// BeforeStart, which must run once before Attack1.
    /// </summary>
    private Dictionary<int, int[]> m_targetCases = new Dictionary<int, int[]>();

    private BoardCase m_currentCase;

    /// <summary>
    /// Needs at least two AIParams entries: entry 0 gives the attack and JumpDelay, entry 1 the
    /// action list and JumpCount, replacing the field defaults.
    /// </summary>
    public AIKnight(EnemyView enemy) : base(enemy)
    {
        var aiParams = enemy.Informations.AIParams;

        Attack = aiParams[0].AttackDefinition;
        ListActions = aiParams[1].ListSequenceActions;
        JumpDelay = aiParams[0].FloatValue;
        JumpCount = aiParams[1].IntValue;
    }

    public override void BeforeStart()
    {
        m_targetCases.Add(-1, new int[] { 7, 1 });
        m_targetCases.Add(0, new int[] { 5, 7 });
        m_targetCases.Add(1, new int[] { 8, 6 });
        m_targetCases.Add(2, new int[] { 7, 3 });
        m_targetCases.Add(3, new int[] { 2, 8 });
        m_targetCases.Add(5, new int[] { 6, 0 });
        m_targetCases.Add(6, new int[] { 1, 5 });
        m_targetCases.Add(7, new int[] { 0, 2 });
        m_targetCases.Add(8, new int[] { 3, 1 });
    }

    protected override System.Collections.IEnumerator Attack1()
    {
        m_enemy.Attackable = false;
        m_startPosition = m_enemy.transform.position;

        // 3 is only a lookup key: from cells 0 and 2 the first jump reads the opposite column of
        // entry 3, and later jumps read the chosen column.
        int firstIndex = 3;
        bool center = false;

        if (m_enemy.CurrentCell == 0)
        {
            directionIndex = Direction.ClockWise;
        }
        else if (m_enemy.CurrentCell == 2)
        {
            directionIndex = Direction.AntiClockWise;
        }
        else
        {
            directionIndex = (Direction)Random.Range(0, 2);

            firstIndex = -1;
            center = true;
        }

        int caseIndex = firstIndex;

        // Trace for CurrentCell 0 and JumpCount 3: entry 3 column 1 gives 8, entry 8 column 0
        // gives 3, then entry 3 column 0 gives 2. From the -1 start with ClockWise the path is 7,
        // 0, 5.
        for (int i = 0; i < JumpCount; ++i)
        {
            if (i == 0 && !center)
            {
                yield return JumpTo(GetCase(m_targetCases[caseIndex][1 - (int)directionIndex]));
                caseIndex = m_targetCases[caseIndex][1 - (int)directionIndex];
            }
            else
            {
                yield return JumpTo(GetCase(m_targetCases[caseIndex][(int)directionIndex]));
                caseIndex = m_targetCases[caseIndex][(int)directionIndex];
            }

            yield return new WaitForSeconds(JumpDelay);
        }

        // Attackable stays false through every jump and the return.
        yield return ReturnToStartPosition();

        m_enemy.Attackable = true;
    }

    private BoardCase GetCase(int index)
    {
        return MainGameplay.Instance.Board.Cases[index];
    }

    private int CaseIndex(BoardCase boardCase)
    {
        return MainGameplay.Instance.Board.Cases.IndexOf(boardCase);
    }

    /// <summary>
    /// Takes 0.7 s: 0.2 s showing the target, then 0.5 s of eased tweens. SetAnimDirection runs
    /// first because it compares against the case being left.
    /// </summary>
    protected System.Collections.IEnumerator JumpTo(BoardCase boardCase)
    {
        SetAnimDirection(boardCase);
        FreeCase();
        CreateTarget(boardCase.transform.position, ResourcesFight.TargetNaval, 0.7f);

        yield return new WaitForSeconds(0.2f);

        LeanTween.moveX(m_enemy.gameObject, boardCase.transform.position.x, 0.5f).setEaseInOutCubic();
        LeanTween.moveY(m_enemy.gameObject, boardCase.transform.position.y, 0.5f).setEaseInOutCubic();

        yield return new WaitForSeconds(0.5f);

        BaseGameEvent.ShakeCameraBig(0.0f);

        CheckDamage(boardCase);

        // If the case is already blocked, m_currentCase keeps the previous case, which the next
        // FreeCase releases again.
        LockCase(boardCase);
    }

    protected System.Collections.IEnumerator JumpToStart()
    {
        FreeCase();

        yield return new WaitForSeconds(0.2f);

        LeanTween.moveX(m_enemy.gameObject, m_startPosition.x, 0.5f).setEaseInOutCubic();
        LeanTween.moveY(m_enemy.gameObject, m_startPosition.y, 0.5f).setEaseInOutCubic();

        yield return new WaitForSeconds(0.5f);

        BaseGameEvent.ShakeCameraBig(0.0f);
    }

    protected override System.Collections.IEnumerator ReturnToStartPosition()
    {
        m_enemy.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        m_enemy.SetState("IdleUp");
        m_enemy.PlayAction("AttackUp", false);

        yield return JumpToStart();

        m_enemy.SetState("Idle");

        // The next attack's first SetAnimDirection call then falls back to CurrentCell.
        m_currentCase = null;
    }

    private void FreeCase()
    {
        if(m_currentCase != null)
        {
            m_currentCase.Blocked = false;
        }
    }

    private void LockCase(BoardCase boardCase)
    {
        if(boardCase == null || boardCase.Blocked)
        {
            return;
        }

        boardCase.Blocked = true;

        m_currentCase = boardCase;
    }

    /// <summary>
    /// On the first jump, facing comes from CurrentCell: 0 faces left mirrored, 2 faces left,
    /// others use Attack. Later jumps check which axis differs by exactly 2: X uses the left
    /// animation, mirrored when X grows; Y uses AttackUp when Y grows, Attack otherwise. With
    /// neither, only the scale reset applies.
    /// </summary>
    private void SetAnimDirection(BoardCase targetCase)
    {
        m_enemy.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        if (m_currentCase == null)
        {
            if (m_enemy.CurrentCell == 0)
            {
                m_enemy.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
                m_enemy.SetState("IdleLeft");
                m_enemy.PlayAction("AttackLeft", false);
            }
            else if (m_enemy.CurrentCell == 2)
            {
                m_enemy.SetState("IdleLeft");
                m_enemy.PlayAction("AttackLeft", false);
            }
            else
            {
                m_enemy.SetState("Idle");
                m_enemy.PlayAction("Attack", false);
            }
        }
        else
        {
            if (Mathf.Abs(m_currentCase.X - targetCase.X) == 2)
            {
                if (m_currentCase.X < targetCase.X)
                {
                    m_enemy.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
                }

                m_enemy.SetState("IdleLeft");
                m_enemy.PlayAction("AttackLeft", false);
            }
            else if(Mathf.Abs(m_currentCase.Y - targetCase.Y) == 2)
            {
                if (m_currentCase.Y < targetCase.Y)
                {
                    m_enemy.SetState("IdleUp");
                    m_enemy.PlayAction("AttackUp", false);
                }
                else
                {
                    m_enemy.SetState("Idle");
                    m_enemy.PlayAction("Attack", false);
                }
            }
        }
    }

    /// <summary>
    /// The item is destroyed whether or not a group stands there. A group is damaged only if
    /// CanDamage accepts the amount, yet is flown to a free case in either case; with no free case
    /// it stays.
    /// </summary>
    private void CheckDamage(BoardCase targetCase)
    {
        //item
        if (targetCase.CurrentItemOnTile != null)
        {
            GameObject.Destroy(targetCase.CurrentItemOnTile.gameObject);
        }

        if (targetCase.CurrentGroup != null)
        {
            if (targetCase.CanDamage(GetDamage(Attack.AttackValue, false)))
            {
                targetCase.DoDamage(GetDamage(Attack.AttackValue, false));
            }

            BoardCase caseToTravel = MainGameplay.Instance.Board.GetFreeCase();

            if(caseToTravel != null)
            {
                targetCase.CurrentGroup.MoveFly(caseToTravel, 0.3f);
            }
        }
    }
}
