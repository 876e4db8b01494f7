/*
 * Flies a collectible feedback sprite to a destination on a curved path and, on arrival, invokes
 * ActionOnEnd with ActionAmount and destroys itself. Initialize must run first to set the start
 * point, the target and a randomly tilted starting heading; Update then steers toward the target
 * each frame.
 */
using System;
using UnityEngine;

public class FeedbackCollectible : MonoBehaviour
{
    public Action<int> ActionOnEnd;
    [HideInInspector]
    public int ActionAmount;

    public float Speed = 2f;
    /// <summary>
    /// Half-width, in radians, of the random tilt added to the starting heading.
    /// </summary>
    public float SpreadAngle = 0.7853982f * 1f;

    private Vector3 m_direction;
    private Vector3 m_destination;
    private float m_midDistance;
    private float m_speedScalerY = 1f;
    private float m_lastDistance = float.MaxValue;

    private const float SPEED_SCALER = 2436f;

    public void Initialize(Vector3 position, Vector3 destination, Vector3 initialDirection)
    {
        // Movement scales with screen height, so at a height of 1218 pixels it covers half of
        // Speed per second.
        m_speedScalerY = Screen.height / SPEED_SCALER;
        transform.position = position;
        m_destination = destination;
        Vector3 direction = destination - position;
        direction.Normalize();
        float angle = Mathf.Atan2(direction.y, direction.x);
        angle += UnityEngine.Random.Range(-SpreadAngle, SpreadAngle);
        m_direction = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle));
        // Steering switches mode at two thirds of the starting distance; e.g. starting 300 units
        // away, it switches once within 200.
        m_midDistance = (m_destination - transform.position).magnitude / 1.5f;
    }

    public void Update()
    {
        var position = m_destination - transform.position;
        var distance = position.magnitude;

        // A distance that grew since the last frame means the sprite overshot, so it counts as
        // arrived.
        if (m_lastDistance < distance)
        {
            if (ActionOnEnd != null)
            {
                ActionOnEnd(ActionAmount);
            }
            Destroy(this.gameObject);
            return;
        }

        m_lastDistance = distance;

        // In the far part the target vector is added to the heading, turning it gradually; in the
        // near part the heading is replaced and, after normalising, points straight at the target.
        if (distance > m_midDistance)
        {
            m_direction += position * Time.deltaTime * 0.015f;
        }
        else
        {
            m_direction = position * Time.deltaTime * 0.015f;
        }
        m_direction.Normalize();

        float moveDistance = Speed * Time.deltaTime * m_speedScalerY;

        // Finishes when this frame's step would reach or pass the target.
        if (distance <= moveDistance)
        {
            if (ActionOnEnd != null)
            {
                ActionOnEnd(ActionAmount);
            }
            Destroy(this.gameObject);
            return;
        }

        transform.position += moveDistance * m_direction;
    }
}
