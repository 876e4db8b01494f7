using System;
using System.Collections.Generic;

/// <summary>
/// One world of a run: its backdrop, its boss, the fights and events its map is drawn from, and the
/// shape of that map.
/// </summary>
[Serializable]
public class WorldDefinition
{
    public ResourcesWorld Environment;
    public EnemyType Boss;
    public List<FightProbabilityDefinition> Fights = new List<FightProbabilityDefinition>();
    public List<HardFightProbabilityDefinition> HardFight = new List<HardFightProbabilityDefinition>();
    public List<EventProbabilityDefinition> Events = new List<EventProbabilityDefinition>();

    /// <summary>
    /// The board item that enemies with a blocking special place on the board in this world.
    /// </summary>
    public BaseBoardItem PrefabBlockable;

    /// <summary>
    /// Number of columns of the map, the start and the boss included.
    /// </summary>
    public int Depth = 7;
    public int MinNodesPerDepth = 2;
    public int MaxNodesPerDepth = 3;

    /// <summary>
    /// Percent chances, for a location past the first fights, of a hard fight and of an event;
    /// the rest are normal fights.
    /// </summary>
    public int HardFightChance = 20;
    public int EventChance = 30;

    /// <summary>
    /// When set, the column before the boss is made of fountains.
    /// </summary>
    public bool FountainBeforeBoss = true;
}
