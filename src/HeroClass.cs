/// <summary>
/// Hero classes with sparse pinned values, for example Healer 4, Vampyr 14 and Ninja 16.
/// </summary>
public enum HeroClass
{
    Peasant,
    Warrior,
    Healer = 4,
    Invocation = 6,
    FireMagician,
    Archer,
    Sheep,
    Necromancer,
    Barbarian,
    Bard,
    Merchant,
    Vampyr,
   
    Ninja = 16,
    None,
    Random,
    ManaHealer,
    Skeleton
}
