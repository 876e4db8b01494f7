/// <summary>
/// Hero resources: GroupView is 0 and PlayerHero is 1.
/// </summary>
public enum ResourcesHeroes
{
    GroupView,
    PlayerHero
}
