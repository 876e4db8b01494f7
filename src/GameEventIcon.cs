/// <summary>
/// Icons an event can display, with values running 0 to 11 in declaration order.
/// </summary>
public enum GameEventIcon
{
    HolySword,
    Cave,
    MonsterCave,
    MysteryGuyDay,
    MysteryGuyNight,
    Tempest,
    TalkingToStangerDay,
    TalkingToStangerNight,
    WarFlag,
    WhiteFlag,
    ZombieCake,
    Sanctuary
}
