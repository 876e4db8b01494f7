/// <summary>
/// Common resources: Gold is 0 and XP is 1.
/// </summary>
public enum ResourcesCommon
{
    Gold,
    XP
}
