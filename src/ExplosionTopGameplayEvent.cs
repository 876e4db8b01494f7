/// <summary>
/// A bomb went off on the row nearest the enemies, by the door.
/// </summary>
public class ExplosionTopGameplayEvent : BaseGameplayEvent
{
}
