using UnityEngine;

/// <summary>
/// The assassin's dash out of a bush: it cuts through every hero along its line and leaves a slash
/// on each one.
/// </summary>
public class BulletAssassinAttack : Bullet
{
    void Awake()
    {
        DestroyedOnHit = false;
    }

    protected override void OnHitUnit(HeroView unit)
    {
        base.OnHitUnit(unit);
        GameObject slash = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.Slash);
        slash.transform.position = unit.transform.position;
        Destroy(slash, 0.5f);
    }
}
