/// <summary>
/// Attack strength tiers in ascending order, from SuperWeak 0 to SuperStrong 4.
/// </summary>
public enum AttackType
{
    SuperWeak,
    Weak,
    Normal,
    Strong,
    SuperStrong
}
