/// <summary>
/// Flat life added to every hero of the group.
/// </summary>
public class MoreLifeCapacity : BaseCapacity
{
    public MoreLifeCapacity()
    {
        Type = CapacityType.MoreLife;
    }
}
