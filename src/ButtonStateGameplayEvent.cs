/// <summary>
/// A floor button was pressed (a group stepped on it) or released.
/// </summary>
public class ButtonStateGameplayEvent : BaseGameplayEvent
{
    public bool Enabled;

    public ButtonStateGameplayEvent(bool enabled)
    {
        Enabled = enabled;
    }
}
