using System;
using UnityEngine;

/// <summary>
/// A zombie's head rolling down a lane once StartMoving is called. On reaching a hero it stops and
/// bites after AttackDelay seconds, the heroes still under it taking the damage, then rolls on.
/// Past the back row it is gone, and OnDestroy gives its HeadIndex back to the thrower.
/// </summary>
public class BulletHead : Bullet
{
    public float AttackDelay = 0.5f;
    public int HeadIndex;
    public Action<int> OnDestroy;

    private bool m_moving;
    private float m_biteTimer;

    public void StartMoving()
    {
        m_moving = true;
    }

    protected override void Update()
    {
        if (m_destroyed || !m_moving)
            return;

        if (Expired())
            return;

        if (m_biteTimer > 0f)
        {
            m_biteTimer -= Time.deltaTime;
            if (m_biteTimer <= 0f)
                HitHeroes();
            return;
        }

        if (TouchesHero())
        {
            m_biteTimer = AttackDelay;
            return;
        }

        Move();
        if (IsPastBoard())
            DestroyBullet();
    }

    private bool TouchesHero()
    {
        foreach (HeroView unit in MainGameplay.Instance.PlayerUnits)
        {
            if (Touches(unit))
                return true;
        }
        return false;
    }

    /// <summary>
    /// True once the head is a whole row beyond the back row.
    /// </summary>
    private bool IsPastBoard()
    {
        Board board = MainGameplay.Instance.Board;
        float backRow = board.GetCaseAt(0, 0).transform.position.y;
        float rowHeight = board.GetCaseAt(0, 1).transform.position.y - backRow;
        return transform.position.y < backRow - rowHeight;
    }

    public override void DestroyBullet()
    {
        if (m_destroyed)
            return;
        base.DestroyBullet();
        if (OnDestroy != null)
            OnDestroy(HeadIndex);
    }
}
