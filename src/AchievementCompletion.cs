/// <summary>
/// Achievement state, running from None through Fail and JustDone to Done.
/// </summary>
public enum AchievementCompletion
{
    None,
    Fail,
    JustDone,
    Done
}
