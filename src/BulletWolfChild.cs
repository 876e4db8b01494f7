using UnityEngine;

/// <summary>
/// A wolf cub charging down a column from the top of the screen: it bites every hero in the column
/// and runs off the board.
/// </summary>
public class BulletWolfChild : Bullet
{
    void Awake()
    {
        DestroyedOnHit = false;
    }

    protected override void OnHitUnit(HeroView unit)
    {
        base.OnHitUnit(unit);
        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_attack_01");
    }
}
