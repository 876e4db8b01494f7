using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The lava siege's unicorn. Thrown onto a case, it waits DelayRush seconds, charges along its row
/// to the far side of the board, turns in TimeChangeDirection seconds and charges up its column
/// and off the board, back to its thrower. Its Damager hurts every hero it runs over.
/// </summary>
public class BulletUnicorn : MonoBehaviour
{
    public MagicBarrier Damager;
    public ActorViewStandAlone View;

    public float DelayRush = 0.5f;
    public float TimeChangeDirection = 0.5f;
    public float TimePerCase = 0.2f;

    private BoardCase m_case;
    private Action m_onEnd;
    private Coroutine m_routine;

    public void Initialize(BoardCase boardCase, Action onEnd)
    {
        m_case = boardCase;
        m_onEnd = onEnd;
        transform.position = boardCase.transform.position;
        if (MainGameplay.Instance.CurrentEvent != null)
            MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(gameObject);
        m_routine = StartCoroutine(Charge());
    }

    public void Stop()
    {
        if (m_routine != null)
            StopCoroutine(m_routine);
        Damager.CanUpdate = false;
        LeanTween.cancel(gameObject);
        Destroy(gameObject);
    }

    private IEnumerator Charge()
    {
        // The thrower sets the timings right after Initialize, so they are read from the next frame.
        yield return null;
        Board board = MainGameplay.Instance.Board;
        View.SetState("Idle");
        BaseGameEvent.ShakeCameraLittle(0.1f);
        yield return new WaitForSeconds(DelayRush);

        int side = m_case.X < 1 || (m_case.X == 1 && UnityEngine.Random.Range(0, 2) == 0) ? 1 : -1;
        int edgeX = side > 0 ? Board.Size - 1 : 0;
        transform.localScale = new Vector3(-side, 1f, 1f);
        yield return RunTo(board.GetCaseAt(edgeX, m_case.Y).transform.position, Mathf.Abs(edgeX - m_case.X));

        View.SetState("Idle");
        yield return new WaitForSeconds(TimeChangeDirection);

        BoardCase frontCase = board.GetCaseAt(edgeX, Board.Size - 1);
        float rowHeight = board.GetCaseAt(0, 1).transform.position.y - board.GetCaseAt(0, 0).transform.position.y;
        Vector3 exit = frontCase.transform.position + new Vector3(0f, rowHeight * 2f, 0f);
        transform.localScale = Vector3.one;
        yield return RunTo(exit, Board.Size + 1 - m_case.Y);

        Damager.CanUpdate = false;
        if (m_onEnd != null)
            m_onEnd();
        Destroy(gameObject);
    }

    private IEnumerator RunTo(Vector3 position, int caseCount)
    {
        if (caseCount <= 0)
            yield break;
        View.SetState("Run");
        float time = caseCount * TimePerCase;
        LeanTween.move(gameObject, position, time).setEaseInSine();
        yield return new WaitForSeconds(time);
    }
}
