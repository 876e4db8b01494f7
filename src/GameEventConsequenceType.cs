/// <summary>
/// Outcomes a game-event choice can apply. Values are pinned so that AddItemLegendary is 20, while
/// AddHero through RemoveLifeExHero run from 10 to 19.
/// </summary>
public enum GameEventConsequenceType
{
    Continue,
    AddLife,
    RemoveLife,
    AddGold,
    RemoveGold,
    RemoveHero,
    Fight,
    AddItemCommon,
    AddItemRare,
    AddItemEpic,
    AddItemLegendary = 20,
    AddHero = 10,
    AddHeroClass,
    Benediction,
    Malediction,
    AddLevelClass,
    RemoveLevelClass,
    AddLifeClass,
    RemoveLifeClass,
    RemovePercentGold,
    RemoveLifeExHero,
    Event = 21,
    AddRelic = 22,
    BigMalediction = 23,
    AddItemByID = 24,
    FightMultipleMob = 25,
}
