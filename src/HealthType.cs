/// <summary>
/// Health tiers from Weak 0 through Normal and Strong to Boss 3.
/// </summary>
public enum HealthType
{
    Weak,
    Normal,
    Strong,
    Boss
}
