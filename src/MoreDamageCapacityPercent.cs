/// <summary>
/// Percent of the group's flat attack added to it.
/// </summary>
public class MoreDamageCapacityPercent : BaseCapacity
{
    public MoreDamageCapacityPercent()
    {
        Type = CapacityType.MoreDamagePercent;
    }
}
