using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A checkers piece thrown onto a case of the front row. It jumps diagonally toward the back row,
/// one row per jump and to the side of a hero when it can, and hurts the group on each case it
/// lands on. Past the back row it leaves the board and calls back its thrower.
/// </summary>
public class BulletCheckers : MonoBehaviour
{
    public float DelayStart = 0.5f;
    public float DelayFirstCase = 1f;
    public float DelayJump = 0.5f;
    public float JumpTime = 0.3f;
    public float JumpHeight = 0.054f;
    public GameObject Visual;

    private Action m_onBoardLeave;
    private BoardCase m_currentCase;
    private int m_damage;

    public void Initialize(Action onBoardLeave, BoardCase startCase, int damage)
    {
        m_onBoardLeave = onBoardLeave;
        m_currentCase = startCase;
        m_damage = damage;
        transform.position = startCase.transform.position + new Vector3(0f, JumpHeight * 3f, 0f);
        if (MainGameplay.Instance.CurrentEvent != null)
            MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(gameObject);
        StartCoroutine(Play());
    }

    private IEnumerator Play()
    {
        ShowTarget(m_currentCase.transform.position, DelayStart + JumpTime);
        yield return new WaitForSeconds(DelayStart);

        LeanTween.move(gameObject, m_currentCase.transform.position, JumpTime).setEaseInSine();
        yield return new WaitForSeconds(JumpTime);
        Land(m_currentCase);
        yield return new WaitForSeconds(DelayFirstCase);

        Board board = MainGameplay.Instance.Board;
        while (m_currentCase.Y > 0)
        {
            BoardCase next = ChooseNextCase(board);
            ShowTarget(next.transform.position, DelayJump + JumpTime);
            yield return new WaitForSeconds(DelayJump);

            yield return JumpTo(next.transform.position);
            m_currentCase = next;
            Land(next);
        }

        // Off the back row, one row further on the same diagonal.
        float rowHeight = board.GetCaseAt(0, 1).transform.position.y - board.GetCaseAt(0, 0).transform.position.y;
        yield return new WaitForSeconds(DelayJump);
        yield return JumpTo(transform.position - new Vector3(0f, rowHeight, 0f));

        if (m_onBoardLeave != null)
            m_onBoardLeave();
        Destroy(gameObject);
    }

    /// <summary>
    /// The diagonal case of the next row holding a group, else a random diagonal case on the board.
    /// </summary>
    private BoardCase ChooseNextCase(Board board)
    {
        BoardCase left = board.GetCaseAt(m_currentCase.X - 1, m_currentCase.Y - 1);
        BoardCase right = board.GetCaseAt(m_currentCase.X + 1, m_currentCase.Y - 1);

        if (left != null && left.CurrentGroup != null && (right == null || right.CurrentGroup == null))
            return left;
        if (right != null && right.CurrentGroup != null && (left == null || left.CurrentGroup == null))
            return right;
        if (left == null)
            return right;
        if (right == null)
            return left;
        return UnityEngine.Random.Range(0, 2) == 0 ? left : right;
    }

    private void ShowTarget(Vector3 position, float time)
    {
        GameObject target = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.TargetNaval);
        target.transform.position = position;
        Destroy(target, time);
    }

    private IEnumerator JumpTo(Vector3 position)
    {
        LeanTween.move(gameObject, position, JumpTime).setEaseInOutCubic();
        if (Visual != null)
            LeanTween.moveLocalY(Visual, JumpHeight, JumpTime / 2f).setLoopPingPong(1);
        yield return new WaitForSeconds(JumpTime);
    }

    private void Land(BoardCase boardCase)
    {
        BaseGameEvent.ShakeCameraLittle(0.1f);
        if (boardCase.CurrentGroup != null && boardCase.CanDamage(m_damage))
            boardCase.DoDamage(m_damage);
    }
}
