using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Common part of the enemies' projectiles: damage, speed and lifetime, and the hits on the heroes
/// that the projectile touches. A hero is hit once per projectile; a shield on the hero's case
/// takes the hit instead and stops the projectile.
/// </summary>
public class BulletBase : MonoBehaviour
{
    public int Damage = 1;
    public float Speed = 1f;
    /// <summary>
    /// Seconds before the projectile removes itself; 0 or less keeps it until it ends otherwise.
    /// </summary>
    public float LifeTime = 5f;
    public bool DestroyedOnHit = true;
    /// <summary>
    /// Set on the projectiles that a rock on the board shelters the heroes from, as a sandstorm.
    /// </summary>
    public bool StoppedByRocks;
    /// <summary>
    /// Distance in the board plane under which a hero is touched.
    /// </summary>
    public float HitRadius = 0.08f;
    public SpriteRenderer SpriteRenderer;
    public int SortingOffset;

    protected readonly List<HeroView> m_unitsHit = new List<HeroView>();
    protected bool m_destroyed;

    /// <summary>
    /// Where a projectile aimed at an enemy meets it, from the enemy's position.
    /// </summary>
    public static Vector3 OffsetHitEnemy()
    {
        return new Vector3(0f, 0.04f, 0f);
    }

    protected virtual void Update()
    {
        if (m_destroyed)
            return;

        if (Expired())
            return;

        Move();
        if (StoppedByRocks && TouchesRock())
        {
            DestroyBullet();
            return;
        }
        if (!m_destroyed)
            HitHeroes();
    }

    /// <summary>
    /// Counts the life time down, if the bullet has one; true once it ran out and the bullet is
    /// destroyed.
    /// </summary>
    protected bool Expired()
    {
        if (LifeTime <= 0f)
            return false;
        LifeTime -= Time.deltaTime;
        if (LifeTime > 0f)
            return false;
        DestroyBullet();
        return true;
    }

    bool TouchesRock()
    {
        foreach (BoardCase boardCase in MainGameplay.Instance.Board.Cases)
        {
            if (!(boardCase.CurrentItemOnTile is RockBoardItem))
                continue;

            Vector3 distance = transform.position - boardCase.CurrentItemOnTile.transform.position;
            distance.z = 0f;
            if (distance.sqrMagnitude <= HitRadius * HitRadius)
                return true;
        }
        return false;
    }

    protected virtual void LateUpdate()
    {
        if (SpriteRenderer != null)
            SpriteRenderer.sortingOrder = GraphicsTool.GetSorting(transform.position) + SortingOffset;
    }

    protected virtual void Move()
    {
    }

    /// <summary>
    /// True when the hero is under the projectile, was not hit by it yet and cannot avoid it.
    /// </summary>
    protected bool Touches(HeroView unit)
    {
        if (unit == null || m_unitsHit.Contains(unit))
            return false;

        HeroGroupView group = unit.GetGroup();
        if (group == null || group.CanAvoidAttack)
            return false;

        Vector3 distance = transform.position - unit.transform.position;
        distance.z = 0f;
        return distance.sqrMagnitude <= HitRadius * HitRadius;
    }

    /// <summary>
    /// Hits every hero under the projectile that was not hit yet. Returns true when something was
    /// touched.
    /// </summary>
    protected bool HitHeroes()
    {
        bool touched = false;
        foreach (HeroView unit in new List<HeroView>(MainGameplay.Instance.PlayerUnits))
        {
            if (!Touches(unit))
                continue;

            touched = true;
            m_unitsHit.Add(unit);

            BoardCase boardCase = unit.GetGroup().GetCase();
            if (boardCase != null && !boardCase.CanDamage(Damage))
            {
                DestroyBullet();
                return true;
            }

            unit.Hit(Damage, HitType.FightNormal);
            OnHitUnit(unit);

            if (DestroyedOnHit)
            {
                DestroyBullet();
                return true;
            }
        }
        return touched;
    }

    protected virtual void OnHitUnit(HeroView unit)
    {
        BaseGameEvent.ShakeCameraLittle(0.1f);
    }

    public virtual void DestroyBullet()
    {
        if (m_destroyed)
            return;
        m_destroyed = true;
        Destroy(gameObject);
    }
}
