/// <summary>
/// Lava tile stages in order: Rock, Fractured, BreakingPoint, Lava.
/// </summary>
public enum LavaCaseState
{
    Rock,
    Fractured,
    BreakingPoint,
    Lava
}
