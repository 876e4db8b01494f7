/// <summary>
/// Resource collection groups, from Common 0 through World 5.
/// </summary>
public enum ResourcesCollection
{
    Common,
    Fight,
    Heroes,
    UI,
    FightVisual,
    World,
}
