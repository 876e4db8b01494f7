using UnityEngine;

/// <summary>
/// A projectile curving through its control points (a Catmull-Rom curve) at about Speed units per
/// second, hitting the heroes it touches; it is removed at the last point. With Rotate it faces
/// where it goes.
/// </summary>
public class BulletSpline : BulletBase
{
    public bool Rotate;

    Vector3[] m_points;
    float m_percent;
    float m_length;

    public void Initialize(Vector3[] points)
    {
        m_points = points;
        m_percent = 0f;
        m_length = 0f;
        for (int i = 1; i < points.Length; i++)
            m_length += Vector3.Distance(points[i - 1], points[i]);
        if (points.Length > 0)
            transform.position = points[0];
    }

    protected override void Move()
    {
        if (m_points == null || m_points.Length == 0)
            return;

        Vector3 previous = transform.position;
        m_percent += m_length > 0f ? Speed * Time.deltaTime / m_length : 1f;
        Vector3 next = CatmullRomSpline.GetCatmullRomPosition(m_percent, m_points);
        transform.position = next;

        if (Rotate)
        {
            Vector3 delta = next - previous;
            if (delta.sqrMagnitude > 0f)
                transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg);
        }

        if (m_percent >= 1f)
            DestroyBullet();
    }
}
