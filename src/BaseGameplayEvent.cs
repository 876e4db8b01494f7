using UnityEngine;

/// <summary>
/// Base type for gameplay notices sent to OnGameplayEvent.
/// </summary>
public class BaseGameplayEvent
{
}

/// <summary>
/// A group is destroyed
/// </summary>
public class GroupDestroyedGameplayEvent : BaseGameplayEvent
{

}
