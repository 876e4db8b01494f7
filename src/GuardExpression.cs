/// <summary>
/// Guard expressions: Neutral 0, then Happy, Pointing and OhNo.
/// </summary>
public enum GuardExpression
{
    Neutral,
    Happy,
    Pointing,
    OhNo
}
