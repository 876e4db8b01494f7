/*
 * GenerateWorld fixes the seed, copies the world's weights into the probability lists and resets
 * node ids. It then creates the map column by column, linking each node to parents in the previous
 * column. Every draw after the seed comes from m_random. Because of that, the order of the Next
 * calls in GenerateWorld, CreateRandomNode, PickEnemy and PickWeighted decides the map, and
 * changing that order changes the map a stored seed produces. A seed chosen here is written to the
 * current run save.
 */
using System.Collections.Generic;

/// <summary>
/// Makes the map of a world in the run's GameHistoryData: a start, columns of fights and events
/// drawn from the world's definition, an optional column of fountains, then the boss. The draw
/// comes from the run's seed, so a resumed run finds the same map and the same node ids.
/// </summary>
public class GameHistoryGenerator
{
    public int Seed;
    public LocationNode FirstNode;
    public LocationNode BossNode;

    /// <summary>
    /// Created from Seed on each GenerateWorld call. Every draw must go through it, not
    /// UnityEngine.Random, for a seed to reproduce its map.
    /// </summary>
    System.Random m_random;
    List<FightProbability> m_fights = new List<FightProbability>();
    List<HardFightProbability> m_hardFights = new List<HardFightProbability>();
    List<EventProbability> m_events = new List<EventProbability>();
    /// <summary>
    /// m_hardFightChance and m_eventChance are percentages, compared with a single roll from 0 to
    /// 99 in CreateRandomNode.
    /// </summary>
    int m_hardFightChance;
    int m_eventChance;

    public void GenerateWorld(int worldIndex)
    {
        WorldDefinition world = WorldsDefinitions.Instance.WorldsAvailable[worldIndex];
        GameHistoryData data = PlayerGameplay.Instance.GameHistoryData;

        Seed = GetSeed(worldIndex);
        m_random = new System.Random(Seed);
        FillProbabilities(world);
        // Ids are reset before the first CreateNode, so a regenerated world hands out the same
        // node ids.
        LocationNode.ResetIds();

        List<LocationNode> previous = new List<LocationNode>();
        int depth = 0;

        // In the tutorial world, the start is a tutorial node followed by a tutorial fight, and
        // that fight is the only parent of the first random column.
        if (IsTutorial(worldIndex))
        {
            FirstNode = data.CreateNode(depth++, LocationNode.NodeType.Tutorial);
            previous.Add(data.CreateNode(depth++, LocationNode.NodeType.TutorialFight, FirstNode));
        }
        else
        {
            FirstNode = data.CreateNode(depth++, LocationNode.NodeType.Nothing);
            previous.Add(FirstNode);
        }

        // The column after the start always holds plain fights, so the run eases in.
        int firstFightDepth = depth;
        // lastDepth is the boss column, never placed before the current depth. With Depth 6
        // outside the tutorial, depth is 1 here, columns 1 to 4 are generated and the boss sits at
        // 5. A tutorial world with Depth 3 gets no random columns at all.
        int lastDepth = System.Math.Max(world.Depth - 1, depth);
        // The fountain column comes just before the boss, and only when it falls after the first
        // fight column. With Depth 6 it is column 4; with Depth 3 outside the tutorial, 1 > 1
        // fails and there is no fountain.
        int fountainDepth = world.FountainBeforeBoss && lastDepth - 1 > firstFightDepth ? lastDepth - 1 : -1;
        // Shared by every column of the world, so each SimpleEventIndex appears at most once on a
        // map.
        HashSet<int> usedEvents = new HashSet<int>();

        for (; depth < lastDepth; depth++)
        {
            // The upper bound of Next is exclusive, so the + 1 makes MaxNodesPerDepth reachable.
            int count = m_random.Next(world.MinNodesPerDepth, world.MaxNodesPerDepth + 1);
            List<LocationNode> current = new List<LocationNode>();

            for (int j = 0; j < count; j++)
            {
                List<LocationNode> parents = GetParents(previous.Count, count, j, previous);

                if (depth == fountainDepth)
                {
                    current.Add(data.CreateNode(depth, LocationNode.NodeType.Fountain, parents));
                }
                else
                {
                    current.Add(CreateRandomNode(data, depth, parents, depth == firstFightDepth, usedEvents));
                }
            }

            // After the last pass, previous holds the final column, and all of its nodes become
            // parents of the boss.
            previous = current;
        }

        BossNode = data.CreateNode(lastDepth, LocationNode.NodeType.BossFight, previous, (int)world.Boss);
    }

    /// <summary>
    /// The run's seed when it has one; otherwise the adventure's fixed map for this world, or a new
    /// random one, kept in the run save so the same map comes back.
    /// </summary>
    int GetSeed(int worldIndex)
    {
        int seed = SaveManager.Instance.CurrentRunSave.RunSeed;

        if (seed > 0)
        {
            return seed;
        }

        AdventureInformation adventure = AdventureManager.Instance.CurrentAdventure;

        if (adventure != null && adventure.Seed >= 0)
        {
            // Gives each world of a fixed adventure its own map. Adventure seed 2 gives 63 for
            // world 0 and 64 for world 1.
            seed = adventure.Seed * 31 + worldIndex + 1;
        }
        else
        {
            // The upper bound of Range is exclusive for ints, so the seed is from 1 to 99999 and
            // always passes the seed > 0 check on later calls.
            seed = UnityEngine.Random.Range(1, 100000);
        }

        SaveManager.Instance.CurrentRunSave.RunSeed = seed;
        return seed;
    }

    bool IsTutorial(int worldIndex)
    {
        AdventureInformation adventure = AdventureManager.Instance.CurrentAdventure;
        // Worlds[0] is compared after subtracting 1. Only the adventure's first world counts, and
        // only when TutorialIndex is 1.
        return adventure != null && adventure.TutorialIndex == 1 && worldIndex == adventure.Worlds[0] - 1;
    }

    void FillProbabilities(WorldDefinition world)
    {
        m_fights.Clear();
        m_hardFights.Clear();
        m_events.Clear();
        m_hardFightChance = world.HardFightChance;
        m_eventChance = world.EventChance;

        foreach (FightProbabilityDefinition fight in world.Fights)
        {
            m_fights.Add(new FightProbability { EnemyIndex = (int)fight.Enemy, Probability = fight.Probability });
        }

        foreach (HardFightProbabilityDefinition fight in world.HardFight)
        {
            HardFightProbability hard = new HardFightProbability { Probability = fight.Probability };
            fight.Enemies.ForEach(e => hard.EnemyIndex.Add((int)e));
            m_hardFights.Add(hard);
        }

        for (int i = 0; i < world.Events.Count; i++)
        {
            EventProbabilityDefinition definition = world.Events[i];
            m_events.Add(new EventProbability
            {
                EventIndex = (int)definition.Type,
                SimpleEventIndex = definition.SimpleEventIndex,
                EnemiesAvailable = definition.Enemies.Count > 0 ? definition.Enemies : world.Fights.ConvertAll(f => f.Enemy),
                Probability = definition.Probability,
            });
        }
    }

    /// <summary>
    /// Node j of a column of count nodes hangs from the nodes of the previous column whose share of
    /// the new column covers j, so every node has a way in and a way out and no links cross.
    /// </summary>
    static List<LocationNode> GetParents(int previousCount, int count, int j, List<LocationNode> previous)
    {
        List<LocationNode> parents = new List<LocationNode>();

        for (int i = 0; i < previousCount; i++)
        {
            // Worked example with previousCount 2 and count 3: i 0 covers j 0 to 1 and i 1 covers
            // j 1 to 2, so node 1 has both parents. With previousCount 3 and count 2: j 0 hangs
            // from 0 and 1, and j 1 from 1 and 2.
            int low = i * count / previousCount;
            int high = ((i + 1) * count - 1) / previousCount;

            if (j >= low && j <= high)
            {
                parents.Add(previous[i]);
            }
        }

        return parents;
    }

    LocationNode CreateRandomNode(GameHistoryData data, int depth, List<LocationNode> parents, bool fightOnly, HashSet<int> usedEvents)
    {
        // One roll picks the node's kind. With hard chance 10 and event chance 30, rolls 0 to 9
        // give a hard fight, 10 to 39 an event and 40 to 99 a normal fight. When there are no hard
        // fights, rolls under 10 also reach the event check.
        int roll = m_random.Next(0, 100);

        if (!fightOnly && m_hardFights.Count > 0 && roll < m_hardFightChance)
        {
            HardFightProbability hard = PickWeighted(m_hardFights, h => h.Probability);
            return data.CreateNode(depth, hard.GetEventType(), parents, hard.EnemyIndex.ToArray());
        }

        // fightOnly nodes skip both branches above. When every event has already been used, the
        // node becomes a normal fight instead.
        if (!fightOnly && roll < m_hardFightChance + m_eventChance)
        {
            List<EventProbability> available = m_events.FindAll(e => !usedEvents.Contains(e.SimpleEventIndex));

            if (available.Count > 0)
            {
                EventProbability picked = PickWeighted(available, e => e.Probability);
                usedEvents.Add(picked.SimpleEventIndex);
                // The two enemies are drawn independently, so they can be the same type.
                EnemyType first = PickEnemy(picked.EnemiesAvailable);
                EnemyType second = PickEnemy(picked.EnemiesAvailable);
                return data.CreateNode(depth, LocationNode.NodeType.Event, parents,
                    picked.EventIndex, picked.SimpleEventIndex, (int)first, (int)second);
            }
        }

        FightProbability fight = PickWeighted(m_fights, f => f.Probability);
        return data.CreateNode(depth, LocationNode.NodeType.NormalFight, parents, fight.EnemyIndex);
    }

    EnemyType PickEnemy(List<EnemyType> enemies)
    {
        return enemies[m_random.Next(0, enemies.Count)];
    }

    /// <summary>
    /// Weights below 0 count as 0. The roll falls in 0 to total - 1 and is reduced until it goes
    /// negative: weights 10 and 30 give rolls 0 to 9 for the first item and 10 to 39 for the
    /// second. When all weights are 0, an item is picked uniformly.
    /// </summary>
    T PickWeighted<T>(List<T> items, System.Func<T, int> weight)
    {
        int total = 0;

        foreach (T item in items)
        {
            total += System.Math.Max(0, weight(item));
        }

        if (total <= 0)
        {
            return items[m_random.Next(0, items.Count)];
        }

        int roll = m_random.Next(0, total);

        foreach (T item in items)
        {
            roll -= System.Math.Max(0, weight(item));

            if (roll < 0)
            {
                return item;
            }
        }

        return items[items.Count - 1];
    }
}
