/// <summary>
/// Three leader rarity tiers, from Rarity1 at 0 through Rarity3 at 2.
/// </summary>
public enum LeaderRarity
{
    Rarity1,
    Rarity2,
    Rarity3
}
