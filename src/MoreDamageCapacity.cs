/// <summary>
/// Flat attack added to every hero of the group.
/// </summary>
public class MoreDamageCapacity : BaseCapacity
{
    public MoreDamageCapacity()
    {
        Type = CapacityType.MoreDamage;
    }
}
