using System.Collections;
using UnityEngine;

/// <summary>
/// A queen's head thrown onto a case by the cemetery boss, blue or pink. Once moving it hops from
/// case to case toward the nearest group, Speed cases per second, and bites what stands on its
/// case. It is active, moving and biting, only while its colour differs from the board's.
/// </summary>
public class BulletHeadColor : MonoBehaviour
{
    public MagicBarrier Damager;
    public ActorViewStandAlone View;
    public float Speed = 1f;
    public bool IsBlue;

    private AIBossCemetery m_boss;
    private BoardCase m_case;
    private bool m_active;
    private Coroutine m_moving;

    public void SetDamage(int damage)
    {
        Damager.Damage = damage;
    }

    public void SetCase(BoardCase boardCase)
    {
        m_case = boardCase;
    }

    public void Initialize(AIBossCemetery boss, bool isBlue)
    {
        m_boss = boss;
        IsBlue = isBlue;
        m_boss.OnColorChange += OnColorChange;
        if (MainGameplay.Instance.CurrentEvent != null)
            MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(gameObject);
    }

    public void SetColorVisual()
    {
        View.SetState("Idle" + (IsBlue ? "Blue" : "Pink"));
    }

    public void SetActive(bool active)
    {
        m_active = active;
        Damager.CanUpdate = active;
        View.SpriteRenderer.color = new Color(1f, 1f, 1f, active ? 1f : 0.5f);
    }

    public void StartMoving()
    {
        if (m_moving == null)
            m_moving = StartCoroutine(Hop());
    }

    private void OnColorChange(bool isBoardBlue)
    {
        SetActive(IsBlue != isBoardBlue);
        if (m_active)
            StartMoving();
    }

    private IEnumerator Hop()
    {
        while (true)
        {
            BoardCase next = m_active ? GetNextCase() : null;
            if (next == null)
            {
                yield return null;
                continue;
            }

            float time = 1f / Speed;
            LeanTween.move(gameObject, next.transform.position, time).setEaseInOutSine();
            m_case = next;
            yield return new WaitForSeconds(time);
        }
    }

    /// <summary>
    /// The neighbouring case one step toward the nearest group, across first; null when the head
    /// already stands on a group's case or no group is on the board.
    /// </summary>
    private BoardCase GetNextCase()
    {
        BoardCase target = null;
        int best = int.MaxValue;
        foreach (HeroGroupView group in MainGameplay.Instance.PlayerGroups)
        {
            BoardCase groupCase = group != null ? group.GetCase() : null;
            if (groupCase == null)
                continue;
            int distance = Mathf.Abs(groupCase.X - m_case.X) + Mathf.Abs(groupCase.Y - m_case.Y);
            if (distance < best)
            {
                best = distance;
                target = groupCase;
            }
        }

        if (target == null || best == 0)
            return null;
        if (target.X != m_case.X)
            return MainGameplay.Instance.Board.GetCaseAt(m_case.X + (target.X > m_case.X ? 1 : -1), m_case.Y);
        return MainGameplay.Instance.Board.GetCaseAt(m_case.X, m_case.Y + (target.Y > m_case.Y ? 1 : -1));
    }

    private void OnDestroy()
    {
        if (m_boss != null)
            m_boss.OnColorChange -= OnColorChange;
    }
}
