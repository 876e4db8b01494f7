/// <summary>
/// Pastille categories covering menu sections, per-class hero entries and the daily challenge, in
/// declaration order.
/// </summary>
public enum PastilleType
{
    HEROES,
    ITEMS,
    BESTIAIRE,
    COLLECTION,
    HERO_WARRIOR,
    HERO_MAGICIAN,
    HERO_RANGER,
    HERO_HEALER,
    HERO_BARBARIAN,
    HERO_MERCHANT,
    HERO_BARDE,
    HERO_NINJA,
    HERO_PEASANT,
    HERO_ARCANIST,
    HERO_NECRO,
    HERO_VAMPIRE,
    DAILY_CHALLENGE,
}
