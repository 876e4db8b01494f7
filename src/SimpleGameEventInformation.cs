using System.Collections.Generic;

/// <summary>
/// One event of the event data: its text (or translation ID), its icon and the choices it offers.
/// </summary>
[System.Serializable]
public class SimpleGameEventInformation
{
    public int ID = -1;
    public string Text = string.Empty;
    public GameEventIcon EventIcon;
    public List<SimpleQuestChoice> Choices = new List<SimpleQuestChoice>();
}
