/// <summary>
/// Percent of the group's flat life added to it.
/// </summary>
public class MoreLifeCapacityPercent : BaseCapacity
{
    public MoreLifeCapacityPercent()
    {
        Type = CapacityType.MoreLifePercent;
    }
}
