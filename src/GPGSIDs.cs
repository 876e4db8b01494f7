/// <summary>
/// Holds achievement ID string constants; achievement_temp is the only one declared.
/// </summary>
public static class GPGSIds
{
    public const string achievement_temp = "ACHIEVEMENT_ID_PLACEHOLDER";
}
