/// <summary>
/// World environments. EnvironmentWorld3 is 1 and EnvironmentWorld2 is 2, so the suffixes don't
/// match the values.
/// </summary>
public enum ResourcesWorld
{
    EnvironmentWorld1,
    EnvironmentWorld3,
    EnvironmentWorld2,
    EnvironmentWorld3Worm,
	EnvironmentWorld4,
	EnvironmentWorld5
}
