using UnityEngine;

/// <summary>
/// A projectile flying straight in Direction at Speed units per second. It is held while disabled.
/// </summary>
public class Bullet : BulletBase
{
    public Vector2 Direction = Vector2.down;

    public void SetSpeed(float speed)
    {
        Speed = speed;
    }

    protected override void Move()
    {
        transform.position += (Vector3)(Direction.normalized * Speed * Time.deltaTime);
    }
}
