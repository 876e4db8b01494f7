using System;
using UnityEngine;

/// <summary>
/// A projectile running along a path of points at Speed units per second, hitting the heroes it
/// touches. At the end of the path it is removed or waits there; it can also end on reaching a
/// share of the path (Percent). DoOnPercentOrDestroy is called once when it ends either way.
/// </summary>
public class BulletFollowPath : BulletBase
{
    public bool DestroyAtEnd = true;
    public bool DestroyOnPercent;
    [Range(0f, 1f)]
    public float Percent = 1f;

    public Action DoOnPercentOrDestroy;

    Vector3[] m_path;
    float m_length;
    float m_travelled;
    bool m_ended;

    public Vector3[] Path
    {
        get { return m_path; }
        set
        {
            m_path = value;
            m_travelled = 0f;
            m_length = 0f;
            if (m_path == null)
                return;
            for (int i = 1; i < m_path.Length; i++)
                m_length += Vector3.Distance(m_path[i - 1], m_path[i]);
            if (m_path.Length > 0)
                transform.position = m_path[0];
        }
    }

    public float GetCurrentPercent()
    {
        if (m_length <= 0f)
            return m_path == null ? 0f : 1f;
        return Mathf.Clamp01(m_travelled / m_length);
    }

    protected override void Move()
    {
        if (m_path == null || m_path.Length == 0 || m_ended)
            return;

        m_travelled = Mathf.Min(m_travelled + Speed * Time.deltaTime, m_length);
        transform.position = PositionAt(m_travelled);

        if (DestroyOnPercent && GetCurrentPercent() >= Percent)
        {
            End();
            DestroyBullet();
        }
        else if (m_travelled >= m_length)
        {
            End();
            if (DestroyAtEnd)
                DestroyBullet();
        }
    }

    Vector3 PositionAt(float distance)
    {
        for (int i = 1; i < m_path.Length; i++)
        {
            float segment = Vector3.Distance(m_path[i - 1], m_path[i]);
            if (distance <= segment && segment > 0f)
                return Vector3.Lerp(m_path[i - 1], m_path[i], distance / segment);
            distance -= segment;
        }
        return m_path[m_path.Length - 1];
    }

    void End()
    {
        if (m_ended)
            return;
        m_ended = true;
        if (DoOnPercentOrDestroy != null)
        {
            Action callback = DoOnPercentOrDestroy;
            DoOnPercentOrDestroy = null;
            callback();
        }
    }

    public override void DestroyBullet()
    {
        End();
        base.DestroyBullet();
    }

    void OnDestroy()
    {
        End();
    }
}
