/// <summary>
/// Completion states as the save stores them in AchievementState.CompletionState.
/// </summary>
public static class SuccessState
{
    public const int Locked = (int)AchievementCompletion.None;
}
