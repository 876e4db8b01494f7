using System;
using System.Collections.Generic;

/// <summary>
/// An event a world may offer: its type, the index of its data in the event list, the enemies it
/// may bring (the world's fights when empty), and its weight among the world's events.
/// </summary>
[Serializable]
public class EventProbabilityDefinition
{
    public GameEventType Type = GameEventType.SimpleEvent;
    public int SimpleEventIndex;
    public List<EnemyType> Enemies = new List<EnemyType>();
    public int Probability = 10;
}
