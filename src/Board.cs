using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The 3x3 board the hero groups stand on. Cases are ordered column by column: index = x * 3 + y,
/// with y = 0 the back row and y = 2 the front row facing the enemies.
/// </summary>
public class Board : MonoBehaviour
{
    public const int Size = 3;

    public List<BoardCase> Cases = new List<BoardCase>();

    /// <summary>
    /// Distance between two neighbouring cases, used when the board lays out its own cases.
    /// </summary>
    public float CaseSize = 0.25f;

    void Awake()
    {
        if (Cases == null)
        {
            Cases = new List<BoardCase>();
        }

        if (Cases.Count == 0)
        {
            CreateCases();
        }
    }

    /// <summary>
    /// Lays out the nine cases around the board's centre when the scene gives none.
    /// </summary>
    void CreateCases()
    {
        for (int x = 0; x < Size; x++)
        {
            for (int y = 0; y < Size; y++)
            {
                GameObject go = new GameObject("Case_" + x + "_" + y);
                go.AddComponent<BoxCollider2D>();
                go.transform.SetParent(transform, false);
                go.transform.localPosition = new Vector3((x - 1) * CaseSize, (y - 1) * CaseSize, 0f);
                BoardCase boardCase = go.AddComponent<BoardCase>();
                boardCase.X = x;
                boardCase.Y = y;
                Cases.Add(boardCase);
            }
        }
    }

    public int GetCaseIndex(int x, int y)
    {
        return x * Size + y;
    }

    /// <summary>
    /// Null outside the board.
    /// </summary>
    public BoardCase GetCaseAt(int x, int y)
    {
        if (x < 0 || x >= Size || y < 0 || y >= Size)
        {
            return null;
        }

        return Cases[GetCaseIndex(x, y)];
    }

    bool IsFree(BoardCase boardCase)
    {
        return boardCase.CurrentGroup == null && !boardCase.Reserved && !boardCase.Blocked;
    }

    /// <summary>
    /// A random case with no group, not reserved nor blocked; null when the board is full.
    /// </summary>
    public BoardCase GetFreeCase()
    {
        List<BoardCase> free = Cases.FindAll(IsFree);

        if (free.Count == 0)
        {
            return null;
        }

        return free[Random.Range(0, free.Count)];
    }

    /// <summary>
    /// As GetFreeCase, but falls back on a case without group, then on any case, so it never
    /// answers null.
    /// </summary>
    public BoardCase GetFreeCaseNoNull()
    {
        BoardCase boardCase = GetFreeCase();

        if (boardCase != null)
        {
            return boardCase;
        }

        List<BoardCase> noGroup = Cases.FindAll(c => c.CurrentGroup == null);

        if (noGroup.Count > 0)
        {
            return noGroup[Random.Range(0, noGroup.Count)];
        }

        return Cases[Random.Range(0, Cases.Count)];
    }

    /// <summary>
    /// A random case holding no item and not blocked; any case without item when all are blocked.
    /// </summary>
    public BoardCase GetNoItemCase()
    {
        List<BoardCase> cases = Cases.FindAll(c => c.CurrentItemOnTile == null && !c.Blocked);

        if (cases.Count == 0)
        {
            cases = Cases.FindAll(c => c.CurrentItemOnTile == null);
        }

        if (cases.Count == 0)
        {
            return null;
        }

        return cases[Random.Range(0, cases.Count)];
    }

    /// <summary>
    /// A random case of the front row holding no item; any case without item when that row is
    /// full.
    /// </summary>
    public BoardCase GetNoItemCaseFirstLine()
    {
        List<BoardCase> cases = Cases.FindAll(c => c.Y == Size - 1 && c.CurrentItemOnTile == null && !c.Blocked);

        if (cases.Count == 0)
        {
            return GetNoItemCase();
        }

        return cases[Random.Range(0, cases.Count)];
    }

    public BoardCase GetNearestCase(Vector3 position)
    {
        BoardCase nearest = null;
        float bestDistance = float.MaxValue;

        foreach (BoardCase boardCase in Cases)
        {
            Vector3 delta = boardCase.transform.position - position;
            delta.z = 0;
            float distance = delta.magnitude;

            if (distance < bestDistance)
            {
                bestDistance = distance;
                nearest = boardCase;
            }
        }

        return nearest;
    }

    /// <summary>
    /// The nearest case holding a group within maxDistance of the position; when none holds a group
    /// there, the nearest case within that distance; null when the position is off the board.
    /// </summary>
    public BoardCase GetNearestCaseOutWithGroup(Vector3 position, float maxDistance)
    {
        BoardCase nearestWithGroup = null;
        BoardCase nearest = null;
        float bestWithGroup = float.MaxValue;
        float best = float.MaxValue;

        foreach (BoardCase boardCase in Cases)
        {
            Vector3 delta = boardCase.transform.position - position;
            delta.z = 0;
            float distance = delta.magnitude;

            if (distance > maxDistance)
            {
                continue;
            }

            if (distance < best)
            {
                best = distance;
                nearest = boardCase;
            }

            if (boardCase.CurrentGroup != null && distance < bestWithGroup)
            {
                bestWithGroup = distance;
                nearestWithGroup = boardCase;
            }
        }

        return nearestWithGroup != null ? nearestWithGroup : nearest;
    }

    /// <summary>
    /// The edge case an attack from outside the board enters by, going round the board: 0-2 the back
    /// row from the left (attacks going up), 3-5 the right column from the back (going left), 6-8 the
    /// front row from the right (going down), 9-11 the left column from the front (going right).
    /// </summary>
    public BoardCase GetCaseAroundFromIndex(int index)
    {
        int i = index % Size;

        if (index < 3)
        {
            return GetCaseAt(i, 0);
        }
        else if (index < 6)
        {
            return GetCaseAt(Size - 1, i);
        }
        else if (index < 9)
        {
            return GetCaseAt(Size - 1 - i, Size - 1);
        }

        return GetCaseAt(0, Size - 1 - i);
    }

    /// <summary>
    /// 0-5 lie between a case and the one above it (index = row * 3 + x, row 0 or 1), 6-11 between
    /// a case and the one on its right (index = 6 + row * 2 + x, x 0 or 1).
    /// </summary>
    public bool IsHorizontalInterCase(int index)
    {
        return index < 6;
    }

    public Vector3 GetInterCase(int index)
    {
        BoardCase first;
        BoardCase second;

        if (IsHorizontalInterCase(index))
        {
            int x = index % Size;
            int row = index / Size;
            first = GetCaseAt(x, row);
            second = GetCaseAt(x, row + 1);
        }
        else
        {
            int x = (index - 6) % 2;
            int row = (index - 6) / 2;
            first = GetCaseAt(x, row);
            second = GetCaseAt(x + 1, row);
        }

        return (first.transform.position + second.transform.position) * 0.5f;
    }

    /// <summary>
    /// The four squares of four cases: index 0 bottom left, 1 bottom right, 2 top right, 3 top
    /// left. The point is the corner the four cases share.
    /// </summary>
    public Vector3 Get4CasePoint(int index)
    {
        BoardCase[] cases = new BoardCase[4];
        Get4CaseByPoint(ref cases, index);
        Vector3 sum = Vector3.zero;

        foreach (BoardCase boardCase in cases)
        {
            sum += boardCase.transform.position;
        }

        return sum * 0.25f;
    }

    /// <summary>
    /// Fills the given four entries with the cases of the square of that index.
    /// </summary>
    public void Get4CaseByPoint(ref BoardCase[] cases, int index)
    {
        int x = (index + index / 2) % 2;
        int y = index / 2;

        if (cases == null || cases.Length < 4)
        {
            cases = new BoardCase[4];
        }

        cases[0] = GetCaseAt(x, y);
        cases[1] = GetCaseAt(x + 1, y);
        cases[2] = GetCaseAt(x, y + 1);
        cases[3] = GetCaseAt(x + 1, y + 1);
    }

    /// <summary>
    /// Clears what a location left on the board: items, effects, reservations and blocks.
    /// </summary>
    public void CleanBoard()
    {
        foreach (BoardCase boardCase in Cases)
        {
            if (boardCase.CurrentItemOnTile != null)
            {
                Destroy(boardCase.CurrentItemOnTile.gameObject);
                boardCase.SetItem(null);
            }

            if (boardCase.CurrentEffectOnTile != null)
            {
                boardCase.SetEffect(null);
            }

            boardCase.Reserved = false;
            boardCase.Blocked = false;
        }
    }
}
