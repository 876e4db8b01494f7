using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The events a run's locations may hold; event locations and SimpleGameEvent refer to them by
/// their index in GameEvent.
/// </summary>
public class GameEventDatas : ScriptableObject
{
    public List<SimpleGameEventInformation> GameEvent = new List<SimpleGameEventInformation>();
}
