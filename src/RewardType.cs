/// <summary>
/// Reward kinds: GOLD is 0 and XP is 1.
/// </summary>
public enum RewardType
{
    GOLD,
    XP
}
