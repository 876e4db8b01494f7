/// <summary>
/// Hit sources: a normal fight, an event or an ally, valued 0 to 2.
/// </summary>
public enum HitType
{
    FightNormal,
    Event,
    Ally
}
