/// <summary>
/// Leader abilities: tiered damage and life boosts, an initial shield and a double fireball, with
/// None last.
/// </summary>
public enum LeaderCapacity
{
    MoreDamageGroupLevel1,
    MoreDamageGroupLevel2,
    MoreDamageGroupLevel3,
    MoreLifeLevel1,
    MoreLifeLevel2,
    MoreLifeLevel3,
    InitialShield,
    DoubleFireBall,
    None
}
