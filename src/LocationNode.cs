using System.Collections.Generic;
using Assets.Scripts.GameEvent;

/// <summary>
/// One location of the run map: its kind, the numbers that describe its event (enemies, event
/// index) and the locations it leads to. Ids count from 0 in creation order, so a map generated
/// again from the same seed gives the same ids as the one saved.
/// </summary>
public class LocationNode
{
    public enum NodeType
    {
        Nothing,
        NormalFight,
        HardFight,
        DoubleFight,
        TripleFight,
        BossFight,
        Event,
        Fountain,
        Tutorial,
        TutorialFight,
    }

    static int s_nextId = 0;

    public int Id;
    public int Depth;
    public NodeType Type;
    public int[] Parameters;
    public bool Enabled = true;
    public List<LocationNode> NextNodes = new List<LocationNode>();
    public LocationNode PreviousVisitedNode;
    public LocationNodeView View;

    BaseGameEvent m_gameEvent;

    public LocationNode(NodeType nodeType, params int[] parameters)
    {
        Id = s_nextId++;
        Type = nodeType;
        Parameters = parameters ?? new int[0];
    }

    /// <summary>
    /// Called before a map is generated so its first node gets id 0.
    /// </summary>
    public static void ResetIds()
    {
        s_nextId = 0;
    }

    /// <summary>
    /// Made on first use, so the event data only has to be loaded when the location is played.
    /// </summary>
    public BaseGameEvent GameEvent
    {
        get
        {
            if (m_gameEvent == null)
            {
                m_gameEvent = CreateGameEvent();
            }
            return m_gameEvent;
        }
    }

    EnemyType GetEnemy(int index)
    {
        return (EnemyType)Parameters[index];
    }

    BaseGameEvent CreateGameEvent()
    {
        switch (Type)
        {
            case NodeType.NormalFight:
            case NodeType.HardFight:
                return new FightGameEvent(GetEnemy(0));
            case NodeType.DoubleFight:
            // No event fights three enemies at once: a triple fight plays its first two.
            case NodeType.TripleFight:
                return new DoubleFightGameEvent(GetEnemy(0), GetEnemy(1));
            case NodeType.BossFight:
                return new BossFightGameEvent(GetEnemy(0));
            case NodeType.Fountain:
                return new FountainGameEvent();
            case NodeType.Tutorial:
                return new Tutorial0GameEvent();
            case NodeType.TutorialFight:
                return new TutorialFakeFight();
            case NodeType.Event:
                return CreateSimpleGameEvent();
            default:
                return new BaseGameEvent();
        }
    }

    /// <summary>
    /// Parameters of an event location: the event type, the index of its data in the event list,
    /// then the enemies it may bring.
    /// </summary>
    BaseGameEvent CreateSimpleGameEvent()
    {
        GameEventType eventType = (GameEventType)Parameters[0];
        int eventIndex = Parameters[1];
        SimpleGameEventInformation infos = MainGameplay.Instance.EventDatas.GameEvent[eventIndex];

        switch (eventType)
        {
            case GameEventType.CoinRain:
                return new CoinRainGameEvent(infos);
            case GameEventType.BombRain:
                return new BombRainGameEvent(infos);
            case GameEventType.EasyBombRain:
                return new EasyBombRainGameEvent(infos);
            case GameEventType.DontKillMonster:
                return new DontKillMonsterGameEvent(infos, GetEnemy(2));
            case GameEventType.TwoFightInARow:
                return new TwoFightInARow(infos, GetEnemy(2), GetEnemy(3));
            default:
                return new SimpleGameEvent(eventIndex);
        }
    }
}
