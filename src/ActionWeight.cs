/// <summary>
/// Three weight levels: Low 0, Normal 1 and High 2.
/// </summary>
public enum ActionWeight
{
    Low,
    Normal,
    High
}
