/// <summary>
/// Run modifiers that change rules such as taverns, items, healing, mana, gold and fight
/// difficulty. None is 0.
/// </summary>
public enum RunEffectType
{
    None,
    Oneshot,
    NoTavern,
    NoItems,
    EnemyLesserLifeBetterDamage,
    NoSecurityBelt,
    LoseQuaterHpOnStartFight,
    TripleGold,
    MoreLuckAndPotion,
    LessLuckAndPotion,
    NoHeal,
    NoMana,
    ItemsUnknown,
    HarderFight,
    GroupLostGameOver
}
