using System;
using UnityEngine;

/// <summary>
/// A projectile of the heroes flying to an enemy. It hits the enemy for Damage when it reaches it,
/// aimed Offset away from its centre, and lets the group that threw it steal life. It is lost when
/// the enemy dies on the way.
/// </summary>
public class BulletTarget : MonoBehaviour
{
    public float Damage;
    public float Speed = 1.1f;
    public Vector2 Offset;

    [NonSerialized]
    public EnemyView Target;
    [NonSerialized]
    public HeroGroupView Owner;

    void Update()
    {
        if (Target == null || !Target.IsAlive)
        {
            Destroy(gameObject);
            return;
        }

        Vector3 destination = Target.transform.position + (Vector3)Offset;
        Vector3 delta = destination - transform.position;
        delta.z = 0f;
        float step = Speed * Time.deltaTime;
        if (delta.magnitude <= step)
        {
            transform.position = destination;
            OnReachTarget();
            Destroy(gameObject);
            return;
        }
        transform.position += delta.normalized * step;
    }

    protected virtual void OnReachTarget()
    {
        if (Damage <= 0f)
            return;
        Target.Hit(Damage, HitType.FightNormal, true);
        if (Owner != null)
            Owner.OnDamageDealt(Damage);
    }
}
