using UnityEngine;

/// <summary>
/// A projectile that splits in two after SplitDelay seconds: the halves fly off SplitAngle degrees
/// to each side of its course. Halves made from a splitting prefab split again, one time less.
/// </summary>
public class BulletSplit : Bullet
{
    public ResourcesFight BulletResource;
    public int SplitCount;
    public float SplitDelay = 0.6f;
    public float SplitAngle = 30f;

    private float m_splitTimer;

    protected override void Move()
    {
        base.Move();
        if (SplitCount <= 0)
            return;

        m_splitTimer += Time.deltaTime;
        if (m_splitTimer >= SplitDelay)
            Split();
    }

    private void Split()
    {
        foreach (float angle in new[] { -SplitAngle, SplitAngle })
        {
            Bullet bullet = ResourcesManager.Instance.Instantiate<Bullet>(ResourcesCollection.Fight, BulletResource);
            bullet.transform.position = transform.position;
            bullet.transform.rotation = transform.rotation * Quaternion.Euler(0f, 0f, angle);
            bullet.Direction = Quaternion.Euler(0f, 0f, angle) * (Vector3)Direction;
            bullet.Damage = Damage;
            bullet.Speed = Speed;

            BulletSplit split = bullet as BulletSplit;
            if (split != null)
            {
                split.BulletResource = BulletResource;
                split.SplitCount = SplitCount - 1;
            }

            SetupHalf(bullet);
        }

        DestroyBullet();
    }

    protected virtual void SetupHalf(Bullet half)
    {
    }
}
