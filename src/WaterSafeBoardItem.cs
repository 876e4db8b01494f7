/// <summary>
/// A water lily: a group standing on it is out of reach of the water waves.
/// </summary>
public class WaterSafeBoardItem : BaseBoardItem
{
}
