/// <summary>
/// The capacity a group gets by holding an item; it carries the item's effect type and value.
/// </summary>
public class ItemCapacity : BaseCapacity
{
    public HeroItem Item;

    public ItemCapacity(HeroItem item)
    {
        Item = item;
        ItemCapacity = true;
        Type = item.Effect.Type;
        Value = item.Effect.Value;
    }
}
