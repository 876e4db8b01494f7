/// <summary>
/// The gameplay side of a thing that an IEntityView shows; the view is told of its events.
/// </summary>
public class Entity
{
}
