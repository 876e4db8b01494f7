using System;

/// <summary>
/// A normal fight a world may offer, and its weight among the world's fights.
/// </summary>
[Serializable]
public class FightProbabilityDefinition
{
    public EnemyType Enemy;
    public int Probability = 10;
}
