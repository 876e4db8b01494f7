using System;
using System.Collections.Generic;

/// <summary>
/// A hard fight a world may offer (one enemy, or several fought together), and its weight among the
/// world's hard fights.
/// </summary>
[Serializable]
public class HardFightProbabilityDefinition
{
    public List<EnemyType> Enemies = new List<EnemyType>();
    public int Probability = 10;
}
