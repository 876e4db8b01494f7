/// <summary>
/// Special event items: none, an existing hero, a double hero, an item or a new hero.
/// </summary>
public enum GameEventSpecialItem
{
    None,
    ExistingHero,
    DoubleHero,
    Item,
    NewHero
}
