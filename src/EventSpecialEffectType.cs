/// <summary>
/// Benediction and malediction effects an event can grant, with None as 0. The two kinds are
/// interleaved rather than grouped by value.
/// </summary>
public enum EventSpecialEffectType
{
    None,
    BenedictionHealInGame,
    BenedictionLessLife,
    BenedictionMoreGold,
    BenedictionShieldInFight,
    MaledictionEnemyMoreDamage,
    MaledictionHideLifeBar,
    MaledictionNoGold,
    MaledictionRandomDamage,
    MaledictionStartLoseLife,
    BenedictionSpellReady,
    MaledictionNoMana,
    MaledictionNoPotion,
    BenedictionDoublePotion,
}
