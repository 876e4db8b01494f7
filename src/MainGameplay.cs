using System.Collections;
using System.Collections.Generic;
using com.pelnerix.dts;
using UnityEngine;

/// <summary>
/// The run in the MainGameplay scene: builds the player's groups and the map from the run that the
/// earlier screens (or the save, at start-up) hold, plays the locations' events, and keeps the
/// fight state that the events, enemies and heroes read: board, groups, enemies, the fight timer
/// and pause, the run's multipliers and flags, the benediction or curse in effect. A run ends in
/// game over when no group of the player is left.
/// </summary>
public class MainGameplay : MonoBehaviour
{
    public static MainGameplay Instance;

    public Board Board;
    public MapUICreator MapUICreator;
    public InGameBonus InGameBonus;
    public GameplayDatas Datas;
    public GameEventDatas EventDatas;

    /// <summary>
    /// Named places of the scene: EnemyPositionLeft, EnemyPosition, EnemyPositionRight, ScreenMin
    /// and ScreenMax.
    /// </summary>
    public List<Transform> Positions = new List<Transform>();

    /// <summary>
    /// Enemy life grows by this share per point of world difficulty.
    /// </summary>
    public float EnemyHealthPerDifficulty = 0.1f;

    /// <summary>
    /// Enemy damage multiplier of the one-shot run effect.
    /// </summary>
    public float OneshotDamageMultiplier = 100f;

    public float LuckModifierBonus = 1.5f;
    public float LuckModifierMalus = 0.5f;

    [HideInInspector] public List<HeroGroupView> PlayerGroups = new List<HeroGroupView>();
    [HideInInspector] public List<EnemyView> Enemies = new List<EnemyView>();
    [HideInInspector] public GameHistoryManager GameHistory;
    [HideInInspector] public List<int> CurrentRunEffectType = new List<int>();

    [HideInInspector] public float GoldMultiplier = 1f;
    [HideInInspector] public float DropMul = 1f;
    [HideInInspector] public float LuckBonus = 0f;
    [HideInInspector] public float LuckModifier = 1f;
    [HideInInspector] public float EnemyWaveDelayBonus = 0f;
    [HideInInspector] public bool NoGold;
    [HideInInspector] public bool EnemyHarder;
    [HideInInspector] public bool ItemsUnknown;
    [HideInInspector] public bool EnemyLesserLifeBetterDamage;
    [HideInInspector] public bool GlobalInvincibility;
    [HideInInspector] public bool DragonPhaseTwo;
    [HideInInspector] public bool BlockTimer;
    [HideInInspector] public bool IsGameOver;

    float m_enemyDamageMultiplier = 1f;
    bool m_oneshot;
    bool m_noManaCurse;
    bool m_noManaRunEffect;
    int m_potionCount = 1;
    int m_runPotionBonus;
    bool m_groupLostGameOver;
    bool m_noPotion;

    BaseGameEvent m_currentEvent;
    bool m_inFight;
    bool m_paused;
    bool m_timeUp;
    float m_fightTimer;
    EventSpecialEffect m_specialEffect;
    InputController m_inputController;
    bool m_runStarted;

    /// <summary>
    /// The event of the location being played; the one it replaces clears what it left in play.
    /// </summary>
    public BaseGameEvent CurrentEvent
    {
        get { return m_currentEvent; }
        set
        {
            if (m_currentEvent != null && m_currentEvent != value)
            {
                m_currentEvent.Exit();
                RemoveSpentSpecialEffect();
            }
            m_currentEvent = value;
        }
    }

    public GameHistoryData GameHistoryData
    {
        get { return PlayerGameplay.Instance.GameHistoryData; }
    }

    /// <summary>
    /// The curse's multiplier, raised by the one-shot run effect.
    /// </summary>
    public float EnemyDamageMultiplier
    {
        get { return m_oneshot ? m_enemyDamageMultiplier * OneshotDamageMultiplier : m_enemyDamageMultiplier; }
        set { m_enemyDamageMultiplier = value; }
    }

    /// <summary>
    /// Set by the no-mana curse; the no-mana run effect keeps it on for the whole run.
    /// </summary>
    public bool NoManaRegenCurse
    {
        get { return m_noManaCurse || m_noManaRunEffect; }
        set { m_noManaCurse = value; }
    }

    /// <summary>
    /// Potions of each fight, as the benedictions and curses set them, changed by the luck and
    /// potion run effects; none with the no-heal run effect.
    /// </summary>
    public int PotionCount
    {
        get { return m_noPotion ? 0 : Mathf.Max(0, m_potionCount + m_runPotionBonus); }
        set { m_potionCount = value; }
    }

    public float FightTimeLeft
    {
        get { return Mathf.Max(0f, m_fightTimer); }
    }

    public List<HeroView> PlayerUnits
    {
        get
        {
            List<HeroView> units = new List<HeroView>();

            foreach (HeroGroupView group in PlayerGroups)
            {
                foreach (HeroView unit in group.Units)
                {
                    if (unit != null)
                    {
                        units.Add(unit);
                    }
                }
            }

            return units;
        }
    }

    void Awake()
    {
        Instance = this;
        m_inputController = new InputController();
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    #region Run

    IEnumerator Start()
    {
        PlayerGameplay player = PlayerGameplay.Instance;
        RunSave save = SaveManager.Instance.CurrentRunSave;

        if (save == null)
        {
            save = new RunSave();
            SaveManager.Instance.CurrentRunSave = save;
        }

        bool resumed = player.GroupInstances.Count == 0;

        if (resumed)
        {
            player.FromRunSave(save);
        }

        ApplyRunEffects(save);
        RestoreSpecialEffect();
        CreateGroups(resumed);
        MainGameplayUI.Instance.CanvasInventory.Refresh();

        GameHistoryData.Clean();
        GameHistoryData.Initialize(save.WorldIndex);
        MapUICreator.Initialize(GameHistoryData.Generator.Seed);
        GameHistory = new GameHistoryManager();
        GameHistory.Initialize(save.WorldIndex);
        m_runStarted = true;

        CanvasLoading.Instance.UnFade(0.2f);

        // A world is started from its first location; a run resumed past it goes back to the map.
        if (save.NodesVisited.Count > 0 || GameHistoryData.CurrentNode != GameHistoryData.Generator.FirstNode)
        {
            GameHistory.ShowMap();
            yield break;
        }

        CurrentEvent = GameHistoryData.CurrentNode.GameEvent;
        SequentialRoot root = SequentialManager.Instance.PlaySequence("MainGame", CurrentEvent.Start(GameHistory));

        // The first tutorial event ends on its own; the tutorial then walks to its next location.
        if (CurrentEvent is Tutorial0GameEvent)
        {
            while (!root.IsDone)
            {
                yield return null;
            }

            if (!IsGameOver)
            {
                yield return GameHistory.ClickNextLocationTuto();
            }
        }
    }

    /// <summary>
    /// One group per class that still has heroes; in each, a leader of that class chosen for the
    /// run takes the place of the first hero. A resumed run gives the heroes their saved life.
    /// </summary>
    void CreateGroups(bool resumed)
    {
        PlayerGameplay player = PlayerGameplay.Instance;

        foreach (HeroClass heroClass in player.GroupInstances.Keys)
        {
            LeaderInstance leader = player.Composition != null ? player.Composition.GetLeader(heroClass) : null;
            bool first = true;

            foreach (HeroInstance instance in player.Heroes.FindAll(h => h.HeroClass == heroClass))
            {
                HeroInformation information = first && leader != null
                    ? HeroCreator.Instance.CreateLeader(leader)
                    : HeroCreator.Instance.CreateUnit(heroClass);
                first = false;
                HeroView hero = AddHero(information);

                if (hero != null && resumed && instance.Life > 0)
                {
                    hero.Life = Mathf.Min(instance.Life, hero.LifeMax);
                }
            }
        }

        foreach (HeroGroupView group in PlayerGroups)
        {
            group.ResetMana();
            group.HideBars();
        }
    }

    /// <summary>
    /// Keeps the run's heroes (class and life) as the board has them, for the run save: leaders
    /// first in their class, summons left out.
    /// </summary>
    public void SaveHeroes()
    {
        List<HeroInstance> heroes = new List<HeroInstance>();

        foreach (HeroGroupView group in PlayerGroups)
        {
            if (group == null || group.IsInvocation)
            {
                continue;
            }

            List<HeroView> units = new List<HeroView>(group.Units);
            units.RemoveAll(u => u == null || u.Life <= 0);
            units.Sort((a, b) => (b.UnitInformations.LeaderData != null).CompareTo(a.UnitInformations.LeaderData != null));

            foreach (HeroView unit in units)
            {
                heroes.Add(new HeroInstance { HeroClass = unit.ClassType, Life = unit.Life });
            }
        }

        PlayerGameplay.Instance.Heroes = heroes;
    }

    void ApplyRunEffects(RunSave save)
    {
        CurrentRunEffectType.Clear();

        foreach (int index in save.RunEffectIndexes)
        {
            RunEffectType type = (RunEffectType)index;
            CurrentRunEffectType.Add(index);

            switch (type)
            {
                case RunEffectType.Oneshot:
                    m_oneshot = true;
                    break;
                case RunEffectType.NoItems:
                    DropMul = 0f;
                    break;
                case RunEffectType.EnemyLesserLifeBetterDamage:
                    EnemyLesserLifeBetterDamage = true;
                    break;
                case RunEffectType.TripleGold:
                    GoldMultiplier *= 3f;
                    break;
                case RunEffectType.MoreLuckAndPotion:
                    LuckModifier = LuckModifierBonus;
                    m_runPotionBonus = 1;
                    break;
                case RunEffectType.LessLuckAndPotion:
                    LuckModifier = LuckModifierMalus;
                    m_runPotionBonus = -1;
                    break;
                case RunEffectType.NoHeal:
                    m_noPotion = true;
                    break;
                case RunEffectType.NoMana:
                    m_noManaRunEffect = true;
                    break;
                case RunEffectType.ItemsUnknown:
                    ItemsUnknown = true;
                    break;
                case RunEffectType.HarderFight:
                    EnemyHarder = true;
                    break;
                case RunEffectType.GroupLostGameOver:
                    m_groupLostGameOver = true;
                    break;
            }
        }
    }

    /// <summary>
    /// A relic lasts one world: at the next world every group gives its relics back.
    /// </summary>
    public void ResetRelic()
    {
        foreach (GroupInstance group in PlayerGameplay.Instance.GroupInstances.Values)
        {
            foreach (HeroItem item in group.GetItems())
            {
                if (item.IsRelic)
                {
                    group.RemoveItem(item);
                }
            }
        }

        MainGameplayUI.Instance.CanvasInventory.Refresh();
    }

    public float GetEnemyHealthModifier()
    {
        int difficulty = SaveManager.Instance.CurrentRunSave != null ? SaveManager.Instance.CurrentRunSave.WorldDifficulty : 0;
        return 1f + EnemyHealthPerDifficulty * difficulty;
    }

    void GameOver()
    {
        if (IsGameOver)
        {
            return;
        }

        IsGameOver = true;
        m_inFight = false;
        SequentialManager.Instance.StopAll();
        MainGameplayUI.Instance.TextTimer.enabled = false;
        MainGameplayUI.Instance.CanvasGameOver.Open(false);
    }

    #endregion

    #region Groups and enemies

    /// <summary>
    /// Puts the hero in its class's group, making the group on a free case when there is none;
    /// null when a new group finds no free case.
    /// </summary>
    public HeroView AddHero(HeroInformation information)
    {
        HeroGroupView group = GetGroup(information.ClassType);

        if (group == null)
        {
            BoardCase boardCase = Board.GetFreeCase();

            if (boardCase == null)
            {
                return null;
            }

            group = HeroGroupView.Create(information.ClassType);
            group.Teleport(boardCase);
            PlayerGroups.Add(group);

            if (m_inFight)
            {
                group.StartFight();
            }
        }

        return group.AddUnit(information);
    }

    public HeroGroupView GetGroup(HeroClass heroClass)
    {
        return PlayerGroups.Find(g => g != null && g.ClassType == heroClass);
    }

    /// <summary>
    /// Called by a group when its last hero dies. Every enemy and the current event hear of it; the
    /// run ends when no group of the player is left (or at the first one lost, with that run effect).
    /// </summary>
    public void RemoveGroup(HeroGroupView group)
    {
        if (!PlayerGroups.Remove(group))
        {
            return;
        }

        SendGameplayEvent(new GroupDestroyedGameplayEvent());

        if (group.IsInvocation || !m_runStarted)
        {
            return;
        }

        bool anyLeft = PlayerGroups.Exists(g => g != null && !g.IsInvocation);

        if (!anyLeft || m_groupLostGameOver)
        {
            GameOver();
        }
    }

    void SendGameplayEvent(BaseGameplayEvent gameplayEvent)
    {
        if (CurrentEvent != null)
        {
            CurrentEvent.OnGameplayEvent(gameplayEvent);
        }

        foreach (EnemyView enemy in new List<EnemyView>(Enemies))
        {
            if (enemy != null)
            {
                enemy.OnGameplayEvent(gameplayEvent);
            }
        }
    }

    public void AddEnemy(EnemyView enemy)
    {
        Enemies.Add(enemy);
    }

    /// <summary>
    /// A random hero of the groups nearest the enemies.
    /// </summary>
    public HeroView GetRandomPlayerUnitFront()
    {
        int front = -1;

        foreach (HeroGroupView group in PlayerGroups)
        {
            if (group.GetCase() != null && group.UnitsCount > 0)
            {
                front = Mathf.Max(front, group.GetCase().Y);
            }
        }

        List<HeroView> units = new List<HeroView>();

        foreach (HeroGroupView group in PlayerGroups)
        {
            if (group.GetCase() != null && group.GetCase().Y == front)
            {
                units.AddRange(group.Units.FindAll(u => u != null && u.Life > 0));
            }
        }

        if (units.Count == 0)
        {
            units = PlayerUnits;
        }

        return units.Count > 0 ? units[Random.Range(0, units.Count)] : null;
    }

    /// <summary>
    /// A random group of the row farthest from the enemies.
    /// </summary>
    public HeroGroupView GetRandomGroupBack()
    {
        int back = int.MaxValue;

        foreach (HeroGroupView group in PlayerGroups)
        {
            if (group.GetCase() != null)
            {
                back = Mathf.Min(back, group.GetCase().Y);
            }
        }

        List<HeroGroupView> groups = PlayerGroups.FindAll(g => g.GetCase() != null && g.GetCase().Y == back);
        return groups.Count > 0 ? groups[Random.Range(0, groups.Count)] : null;
    }

    public Vector3 GetPosition(string positionName)
    {
        Transform position = Positions.Find(p => p != null && p.name == positionName);

        if (position == null)
        {
            Debug.LogError("No position named " + positionName);
            return Vector3.zero;
        }

        return position.position;
    }

    /// <summary>
    /// A random point of the screen, between ScreenMin and ScreenMax.
    /// </summary>
    public Vector3 GetRandomPositionScreen()
    {
        Vector3 min = GetPosition("ScreenMin");
        Vector3 max = GetPosition("ScreenMax");
        return new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), 0f);
    }

    #endregion

    #region Fight

    /// <summary>
    /// The groups, the benediction or curse and the potions start fighting; the timer runs from
    /// the given seconds.
    /// </summary>
    public IEnumerator OnStartFight(float timer)
    {
        m_fightTimer = timer;
        m_timeUp = false;
        m_paused = false;
        m_inFight = true;
        MainGameplayUI.Instance.TextTimer.enabled = true;
        InGameBonus.StartFight(PotionCount);

        foreach (HeroGroupView group in new List<HeroGroupView>(PlayerGroups))
        {
            group.StartFight();
            group.ShowBars();
        }

        if (CurrentRunEffectType.Contains((int)RunEffectType.LoseQuaterHpOnStartFight))
        {
            foreach (HeroView unit in PlayerUnits)
            {
                unit.ForceDamage(Mathf.Floor(unit.LifeMax * 0.25f), HitType.Ally);
            }
        }

        RemoveSpentSpecialEffect();
        if (m_specialEffect != null)
        {
            m_specialEffect.StartFight();
        }

        MainGameplayUI.Instance.AddTextFeedback(Board.transform.position, "FIGHT", Color.white, Vector3.one * 2f, true, 0.2f);
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// The fight is over: the groups stop, the benediction or curse counts one fight less, the
    /// heroes are kept for the save.
    /// </summary>
    public void OnStopFight()
    {
        m_inFight = false;
        m_paused = false;
        MainGameplayUI.Instance.TextTimer.enabled = false;
        MainGameplayUI.Instance.PanelNormal.SetActive(true);
        InGameBonus.StopFight();

        foreach (HeroGroupView group in new List<HeroGroupView>(PlayerGroups))
        {
            if (group != null)
            {
                group.EndFight();
            }
        }

        if (m_specialEffect != null)
        {
            m_specialEffect.RemainingFight--;
            PlayerGameplay.Instance.CurrentBenedictionTurnRemaining = m_specialEffect.RemainingFight;
        }

        SaveHeroes();
    }

    /// <summary>
    /// Heroes stop and each enemy stops at the end of its current sequence, until ResumeFight.
    /// </summary>
    public void PauseFight()
    {
        m_paused = true;

        foreach (EnemyView enemy in Enemies)
        {
            if (enemy != null)
            {
                enemy.RequestPause = true;
            }
        }
    }

    public void ResumeFight()
    {
        m_paused = false;

        foreach (EnemyView enemy in Enemies)
        {
            if (enemy != null)
            {
                enemy.UnPauseAI();
            }
        }
    }

    public bool IsPaused()
    {
        return m_paused;
    }

    /// <summary>
    /// At the end of the timer the enemies grow angry and hit harder.
    /// </summary>
    void TimeUp()
    {
        m_timeUp = true;

        foreach (EnemyView enemy in Enemies)
        {
            if (enemy != null && enemy.IsAlive)
            {
                enemy.HarderFightMoreDamage(true);
                MainGameplayUI.Instance.AddTextFeedback(enemy.transform.position, "RAGE", Color.red, Vector3.one, true, 0.2f);
            }
        }
    }

    void Update()
    {
        if (IsGameOver)
        {
            return;
        }

        PlayerGroups.RemoveAll(g => g == null);
        m_inputController.Update();

        if (!m_inFight || m_paused || TutorialManager.IsGamePaused())
        {
            return;
        }

        if (!BlockTimer && !m_timeUp)
        {
            m_fightTimer -= Time.deltaTime;

            if (m_fightTimer <= 0f)
            {
                TimeUp();
            }
        }

        if (m_specialEffect != null)
        {
            m_specialEffect.UpdateInGame();
        }
    }

    void LateUpdate()
    {
        if (m_runStarted && !IsGameOver)
        {
            SaveHeroes();
        }
    }

    #endregion

    #region Benedictions and curses

    public EventSpecialEffect GetEventSpecialEffect()
    {
        return m_specialEffect;
    }

    /// <summary>
    /// The new benediction or curse replaces the one in effect and lasts the given count of fights.
    /// </summary>
    public void StartSpecialEffect(EventSpecialEffect effect, int fightCount)
    {
        if (m_specialEffect != null)
        {
            m_specialEffect.StopEffect();
        }

        m_specialEffect = effect;
        m_specialEffect.RemainingFight = fightCount;
        m_specialEffect.InitializeEffect();
        PlayerGameplay.Instance.CurrentBenediction = (int)effect.Type;
        PlayerGameplay.Instance.CurrentBenedictionTurnRemaining = fightCount;
    }

    public void RemoveSpecialEffect()
    {
        if (m_specialEffect != null)
        {
            m_specialEffect.StopEffect();
        }

        m_specialEffect = null;
        PlayerGameplay.Instance.CurrentBenediction = 0;
        PlayerGameplay.Instance.CurrentBenedictionTurnRemaining = 0;
    }

    /// <summary>
    /// An effect lasts through its last fight, reward included, and is gone at the next fight or
    /// location.
    /// </summary>
    void RemoveSpentSpecialEffect()
    {
        if (m_specialEffect != null && m_specialEffect.RemainingFight <= 0)
        {
            RemoveSpecialEffect();
        }
    }

    void RestoreSpecialEffect()
    {
        PlayerGameplay player = PlayerGameplay.Instance;

        if (player.CurrentBenediction != (int)EventSpecialEffectType.None && player.CurrentBenedictionTurnRemaining > 0)
        {
            EventSpecialEffect effect = EventSpecialEffectFactory.GetEventSpecialEffect((EventSpecialEffectType)player.CurrentBenediction);

            if (effect != null)
            {
                StartSpecialEffect(effect, player.CurrentBenedictionTurnRemaining);
            }
        }
    }

    #endregion
}
