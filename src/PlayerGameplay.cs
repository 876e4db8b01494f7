/*
 * Keeps the player's profile and the run in progress on one scene-surviving object, which other
 * code reaches through Instance. Profile methods change gems, crowns, unlocks and collection
 * counts, and a few of them save the global save at once. InitializeHeroes starts a run from
 * Composition, and EndOfRun clears it and deletes the run save. ToGlobalSave and FromGlobalSave
 * convert the profile, and ToRunSave and FromRunSave convert the run. Unlocks and first-time
 * collection entries are also queued in the New lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnerix.dts;
using UnityEngine;
using static com.pelnerix.dts.GlobalSave.Types;

/// <summary>
/// The player's profile (gems, crowns, leaders, unlocks, shop state, collections) and the run in
/// progress (composition, groups, heroes, gold, encounters, map). Kept across scenes; the global
/// save and the run save are made from it and read back into it.
/// </summary>
public class PlayerGameplay : MonoBehaviour
{
    /// <summary>
    /// Set by the first object to wake. Later copies destroy themselves, so every scene shares this
    /// one.
    /// </summary>
    public static PlayerGameplay Instance;

    /// <summary>
    /// Called with the new gem total after every add or remove.
    /// </summary>
    public event Action<int> GemsModified;

    public string PlayerName = "";
    public int Gems;
    public int GemsSinceInstall;
    public int Crowns;
    public int RunCount;
    public int TutorialStep;
    public int TimePlayed;
    public int SlotsCount;
    public string Language = "";
    public int MusicVolume = 100;
    public int SoundVolume = 100;
    public DateTime DailyDate;
    public bool ClassicModeUnlocked;
    public bool HardcoreModeUnlocked;
    public bool NoAds;
    public bool StarterpackBought;
    public DateTime TimeStarterPackEnd;
    public bool DailyHeroBought;
    public DateTime TimeDailyHeroEnd;
    public int DailyHeroType = -1;
    public bool MercenaryPackBought;
    public DateTime NextDailyChallengeDate;

    public List<LeaderInstance> LeadersUnlocked = new List<LeaderInstance>();
    public List<LeaderInstance> PersistentLeader = new List<LeaderInstance>();
    public List<int> CompositionsUnlocked = new List<int>();
    public List<int> ChaptersUnlocked = new List<int>();
    public List<int> RunEffectsUnlocked = new List<int>();
    public List<AdventureState> AdventuresStates = new List<AdventureState>();
    public Dictionary<EnemyType, int> CollectionEnemies = new Dictionary<EnemyType, int>();
    public Dictionary<int, int> CollectionItems = new Dictionary<int, int>();

    /// <summary>
    /// Classes, items and enemies got for the first time. They are appended here, each at most
    /// once, and nothing in this class removes them.
    /// </summary>
    public List<HeroClass> NewLeader = new List<HeroClass>();
    public List<ItemDescription> NewItemsUNlocked = new List<ItemDescription>();
    public List<EnemyType> NewEnemyEncounter = new List<EnemyType>();

    public bool ShowIntro = true;
    public bool ShowCredits;
    public bool IsTest;
    public bool IsHardCore;
    /// <summary>
    /// Grows by every crown gained through AddCrowns. SetCrowns leaves it unchanged.
    /// </summary>
    public int UnlockChapterAnimation;

    public int Gold;
    public CompositionInformation Composition;
    public Dictionary<HeroClass, GroupInstance> GroupInstances = new Dictionary<HeroClass, GroupInstance>();
    public List<HeroInstance> Heroes = new List<HeroInstance>();
    public List<Encounter> Encounters = new List<Encounter>();
    public GameHistoryData GameHistoryData = new GameHistoryData();
    public int CurrentBenediction;
    public int CurrentBenedictionTurnRemaining;

    /// <summary>
    /// Real-time seconds already added to TimePlayed. Only whole seconds are counted, so the
    /// fraction carries over to the next call.
    /// </summary>
    private float m_timePlayedCounted;

    private void Awake()
    {
        // A second PlayerGameplay, such as one in a scene loaded again, destroys itself so the
        // existing profile is kept.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Instance = this;
        // A default end for the starter pack offer. FromGlobalSave replaces it only when the save
        // holds an end date.
        TimeStarterPackEnd = DateTime.Now.AddDays(3);
    }

    /// <summary>
    /// The day of the UTC+7 calendar, where the daily challenge changes at midnight.
    /// </summary>
    public static DateTime GetUTC7Date()
    {
        return DateTime.UtcNow.AddHours(7);
    }

    public bool IsNewDay
    {
        // Once the UTC+7 clock reaches the stored date, this stays true until
        // NextDailyChallengeDate is moved on. An unset or unparsed date is DateTime.MinValue, so
        // it is then always true.
        get { return GetUTC7Date() >= NextDailyChallengeDate; }
    }

    public void AddGems(int amount, bool bought = false)
    {
        Gems += amount;
        // Bought gems are added to Gems but not to GemsSinceInstall.
        if (!bought)
        {
            GemsSinceInstall += amount;
        }
        GemsModified?.Invoke(Gems);
    }

    public void RemoveGems(int amount)
    {
        Gems -= amount;
        // Subtracts the amount as given and notifies listeners with the new total.
        GemsModified?.Invoke(Gems);
    }

    public void AddCrowns(int amount)
    {
        Crowns += amount;
        // Crowns from SetCrowns, such as those loaded from a save, are not added here.
        UnlockChapterAnimation += amount;
    }

    public void SetCrowns(int crowns)
    {
        Crowns = crowns;
    }

    public void SetTutorialStep(int step)
    {
        TutorialStep = step;
        // The step is written to the global save at once, not with the next regular save.
        SaveManager.Instance.SaveGlobal();
    }

    public void AddTimePlayed()
    {
        // Only whole elapsed seconds are taken. For example, with 10.7 s since startup and 0
        // counted, 10 s are added and 10 counted. At 12.4 s, 2 more are added and the 0.4 waits.
        int seconds = Mathf.FloorToInt(Time.realtimeSinceStartup - m_timePlayedCounted);
        TimePlayed += seconds;
        m_timePlayedCounted += seconds;
    }

    public void AddRunEffect(int runEffect)
    {
        RunEffectsUnlocked.Add(runEffect);
    }

    public void UnlockLeader(LeaderInstance leader)
    {
        // The leader is added even if one of its type is already there. NewLeader gets its class
        // only once.
        LeadersUnlocked.Add(leader);
        if (!NewLeader.Contains(leader.HeroClass))
        {
            NewLeader.Add(leader.HeroClass);
        }
    }

    public bool HasLeader(int leaderType)
    {
        // Matches on LeaderType, not on the instance.
        return LeadersUnlocked.Exists(l => l.LeaderType == leaderType);
    }

    public void SetNoAds()
    {
        NoAds = true;
    }

    public void SetStarterPackBought()
    {
        StarterpackBought = true;
    }

    public void SetMercenaryPackBought()
    {
        MercenaryPackBought = true;
    }

    public bool IsDailyHeroBought()
    {
        return DailyHeroBought;
    }

    public void SetDailyHeroBought()
    {
        DailyHeroBought = true;
    }

    /// <summary>
    /// A new hero of the day, on sale until the next midnight; -1 when none is left to offer.
    /// </summary>
    public void SetNewDailyHero(int leaderType)
    {
        DailyHeroType = leaderType;
        DailyHeroBought = false;
        // DateTime.Today is local midnight, so the offer ends at the next local midnight.
        TimeDailyHeroEnd = DateTime.Today.AddDays(1);
    }

    public int GetCollectionEnemyKillCount(EnemyType enemyType)
    {
        // A type never recorded gives 0, because TryGetValue leaves the out value at its default.
        CollectionEnemies.TryGetValue(enemyType, out int count);
        return count;
    }

    public int GetCollectionItemGetCount(ItemDescription item)
    {
        // Counts are keyed by the item's Type as an int, so items of the same Type share one
        // count.
        CollectionItems.TryGetValue((int)item.Type, out int count);
        return count;
    }

    /// <summary>
    /// The first time an item is got it is also marked as new for the armory.
    /// </summary>
    public void IncreaseCollectionItemGetCount(ItemDescription item)
    {
        int count = GetCollectionItemGetCount(item);
        if (count == 0 && !NewItemsUNlocked.Contains(item))
        {
            NewItemsUNlocked.Add(item);
        }
        // For example, a first get reads 0, marks the item new and stores 1. A second get stores
        // 2.
        CollectionItems[(int)item.Type] = count + 1;
    }

    /// <summary>
    /// Records a won encounter; each of its enemies counts as a kill in the bestiary, and the first
    /// kill marks the enemy as new.
    /// </summary>
    public void AddEncounter(Encounter.EncounterType type, params EnemyType[] enemies)
    {
        Encounters.Add(new Encounter(type, enemies));
        foreach (EnemyType enemy in enemies)
        {
            // An enemy listed twice in one encounter is counted twice. The count goes from 0 to 2,
            // and the enemy is marked new once.
            int count = GetCollectionEnemyKillCount(enemy);
            if (count == 0 && !NewEnemyEncounter.Contains(enemy))
            {
                NewEnemyEncounter.Add(enemy);
            }
            CollectionEnemies[enemy] = count + 1;
        }
    }

    public void AddGold(int amount, bool updateDisplay = true)
    {
        Gold += amount;
        // The achievement tracker gets every amount, even when the display is not updated.
        AchievementsManager.Instance.ProgressTracker.AddGold(amount);
        // The on-screen gold updates only when asked for and when the gameplay UI exists, for
        // example not outside a fight scene.
        if (updateDisplay && MainGameplayUI.Instance != null)
        {
            MainGameplayUI.Instance.SetFakeGoldAmount(Gold);
        }
    }

    public void SetComposition(CompositionInformation composition)
    {
        Composition = composition;
    }

    /// <summary>
    /// A new run: one group per class of the composition, its heroes at full life, no gold and no
    /// encounter yet.
    /// </summary>
    public void InitializeHeroes()
    {
        Gold = 0;
        Encounters.Clear();
        GroupInstances.Clear();
        Heroes.Clear();
        CurrentBenediction = 0;
        CurrentBenedictionTurnRemaining = 0;
        // Composition must already be set, for example through SetComposition or FromRunSave.
        for (int i = 0; i < Composition.Classes.Length; i++)
        {
            HeroClass heroClass = Composition.Classes[i];
            // The group is created before its heroes, because their starting life is read from it.
            GroupInstances[heroClass] = new GroupInstance(heroClass);
            // Three heroes are used when CountClasses is missing or too short. For example, three
            // classes with CountClasses {2} give 2, 3 and 3 heroes.
            int count = Composition.CountClasses != null && i < Composition.CountClasses.Length ? Composition.CountClasses[i] : 3;
            for (int h = 0; h < count; h++)
            {
                Heroes.Add(new HeroInstance { HeroClass = heroClass, Life = GroupInstances[heroClass].GetLifeMax(false) });
            }
        }
    }

    public void EndOfRun()
    {
        // RunCount is raised before SaveGlobal, so the finished run is counted in the saved
        // profile.
        RunCount++;
        Gold = 0;
        Encounters.Clear();
        GroupInstances.Clear();
        Heroes.Clear();
        GameHistoryData.Clean();
        IsTest = false;
        SaveManager.Instance.DeleteRun();
        // The in-memory run save is dropped along with the file, so the next ToRunSave starts from
        // a new RunSave.
        SaveManager.Instance.CurrentRunSave = null;
        SaveManager.Instance.SaveGlobal();
    }

    public void FromGlobalSave(GlobalSave save)
    {
        // A null save leaves every field as it was.
        if (save == null)
        {
            return;
        }
        PlayerName = save.PlayerName;
        Gems = save.Gems;
        RunCount = save.RunCount;
        // Lists are rebuilt or copied, so later changes to the profile do not change the save
        // object.
        LeadersUnlocked = save.LeadersUnlocked.Select(l => new LeaderInstance(l)).ToList();
        CompositionsUnlocked = save.CompositionsUnlocked.ToList();
        // The current adventure is looked up by the saved level index.
        AdventureManager.Instance.CurrentAdventure = AdventureManager.Instance.GetAdventure(save.CurrentAdventure);
        AdventuresStates = save.Adventures.ToList();
        SlotsCount = save.SlotsCount;
        TutorialStep = save.TutorialStep;
        DailyDate = ToDateTime(save.Daily);
        ClassicModeUnlocked = save.ClassicModeUnlocked;
        Language = save.Language;
        Crowns = save.Crowns;
        ChaptersUnlocked = save.ChaptersUnlocked.ToList();
        // ToDictionary throws if two saved entries share a Type.
        CollectionEnemies = save.CollectionEnemies.ToDictionary(c => (EnemyType)c.Type, c => c.KillCount);
        TimePlayed = save.TimePlayed;
        GemsSinceInstall = save.GemsSinceInstall;
        VersionUpdate.Instance.Initialize(save.GameVersion);
        NoAds = save.NoAds;
        CollectionItems = save.CollectionItems.ToDictionary(c => c.Type, c => c.GetCount);
        RunEffectsUnlocked = save.RunEffectsUnlocked.ToList();
        StarterpackBought = save.StarterPackBought;
        // Without a saved end date, the default set in Awake is kept.
        if (save.StarterPackEnd != null)
        {
            TimeStarterPackEnd = ToDateTime(save.StarterPackEnd);
        }
        DailyHeroBought = save.DailyHeroBought;
        // A missing or zero-year date becomes DateTime.MinValue through ToDateTime.
        TimeDailyHeroEnd = ToDateTime(save.DailyHeroEnd);
        DailyHeroType = save.DailyHeroType;
        MercenaryPackBought = save.MercenaryPackBought;
        PersistentLeader = save.PersistentLeader.Select(l => new LeaderInstance(l)).ToList();
        // A string that fails to parse leaves DateTime.MinValue, so IsNewDay is true.
        DateTime.TryParse(save.NextDailyChallengeDate, out NextDailyChallengeDate);
        MusicVolume = save.MusicVolume;
        SoundVolume = save.SoundVolume;
        HardcoreModeUnlocked = save.HardcoreModeUnlocked;
    }

    public GlobalSave ToGlobalSave()
    {
        var save = new GlobalSave
        {
            PlayerName = PlayerName,
            Gems = Gems,
            RunCount = RunCount,
            SaveDate = DateTime.Now.ToString("o"),
            CurrentAdventure = AdventureManager.Instance.CurrentAdventure != null ? AdventureManager.Instance.CurrentAdventure.LevelIndex : 0,
            SlotsCount = SlotsCount,
            TutorialStep = TutorialStep,
            Daily = ToDailyDate(DailyDate),
            ClassicModeUnlocked = ClassicModeUnlocked,
            Language = Language,
            Crowns = Crowns,
            TimePlayed = TimePlayed,
            GemsSinceInstall = GemsSinceInstall,
            GameVersion = VersionUpdate.Instance.CurrentVersion,
            NoAds = NoAds,
            StarterPackBought = StarterpackBought,
            StarterPackEnd = ToDailyDate(TimeStarterPackEnd),
            DailyHeroBought = DailyHeroBought,
            DailyHeroEnd = ToDailyDate(TimeDailyHeroEnd),
            DailyHeroType = DailyHeroType,
            MercenaryPackBought = MercenaryPackBought,
            NextDailyChallengeDate = NextDailyChallengeDate.ToString("o"),
            MusicVolume = MusicVolume,
            SoundVolume = SoundVolume,
            HardcoreModeUnlocked = HardcoreModeUnlocked,
        };
        // The list fields are filled after the object is created. Leaders are converted with
        // ToData, and the rest are copied.
        save.LeadersUnlocked.AddRange(LeadersUnlocked.Select(l => l.ToData()));
        save.CompositionsUnlocked.AddRange(CompositionsUnlocked);
        save.Adventures.AddRange(AdventuresStates);
        save.ChaptersUnlocked.AddRange(ChaptersUnlocked);
        save.CollectionEnemies.AddRange(CollectionEnemies.Select(c => new CollectionEnemy { Type = (int)c.Key, KillCount = c.Value }));
        save.CollectionItems.AddRange(CollectionItems.Select(c => new CollectionItem { Type = c.Key, GetCount = c.Value }));
        save.RunEffectsUnlocked.AddRange(RunEffectsUnlocked);
        save.PersistentLeader.AddRange(PersistentLeader.Select(l => l.ToData()));
        return save;
    }

    /// <summary>
    /// The run save keeps the map position that the run screens wrote in the current run save, and
    /// takes the rest from the run in progress.
    /// </summary>
    public RunSave ToRunSave()
    {
        // Cloning keeps fields written by other code, such as the map position, and leaves the
        // current run save unchanged.
        RunSave save = SaveManager.Instance.CurrentRunSave != null ? SaveManager.Instance.CurrentRunSave.Clone() : new RunSave();
        // The heroes as the board has them now, not as the last frame left them.
        if (MainGameplay.Instance != null && !MainGameplay.Instance.IsGameOver)
        {
            MainGameplay.Instance.SaveHeroes();
        }
        if (GameHistoryData.CurrentNode != null)
        {
            // Without a current node, the cloned NodeIndex is kept.
            save.NodeIndex = GameHistoryData.CurrentNode.Id;
        }
        save.Gold = Gold;
        save.CurrentBenediction = CurrentBenediction;
        save.CurrentBenedictionTurnRemaining = CurrentBenedictionTurnRemaining;
        // Every list is cleared before it is filled, because the clone carries the lists from the
        // last save.
        save.Heroes.Clear();
        save.Heroes.AddRange(Heroes.Select(h => new RunSave.Types.Hero { ClassType = (int)h.HeroClass, Life = h.Life }));
        save.Groups.Clear();
        foreach (GroupInstance group in GroupInstances.Values)
        {
            var savedGroup = new RunSave.Types.Group { HeroClass = (int)group.HeroClass, Level = group.Level };
            // Items are saved as IDs, and FromRunSave resolves them through ItemsManager.
            savedGroup.Items.AddRange(group.GetItemsID());
            save.Groups.Add(savedGroup);
        }
        save.Leaders.Clear();
        // Without a composition, the save holds no leaders.
        if (Composition != null)
        {
            save.Leaders.AddRange(Composition.LeaderDatas.Select(l => l.ToData()));
        }
        save.Encounters.Clear();
        foreach (Encounter encounter in Encounters)
        {
            var savedEncounter = new RunSave.Types.Encouter { EncounterType = (int)encounter.Type };
            savedEncounter.Enemies.AddRange(encounter.Enemies.Select(e => (int)e));
            save.Encounters.Add(savedEncounter);
        }
        return save;
    }

    /// <summary>
    /// Resumes the run of a run save: the composition's classes and leaders, the groups with their
    /// levels and items, the heroes' life, gold and encounters.
    /// </summary>
    public void FromRunSave(RunSave save)
    {
        Gold = save.Gold;
        CurrentBenediction = save.CurrentBenediction;
        CurrentBenedictionTurnRemaining = save.CurrentBenedictionTurnRemaining;
        // The composition's classes follow the order of the saved groups. Hero counts per class
        // are not rebuilt here.
        Composition = new CompositionInformation(save.Groups.Select(g => (HeroClass)g.HeroClass).ToArray());
        // Each saved leader reuses the unlocked LeaderInstance of the same type. A new one is
        // built from the save data only when none matches.
        Composition.LeaderDatas = save.Leaders.Select(l => LeadersUnlocked.Find(u => u.LeaderType == l.Type) ?? new LeaderInstance(l)).ToList();
        GroupInstances.Clear();
        foreach (RunSave.Types.Group savedGroup in save.Groups)
        {
            var group = new GroupInstance((HeroClass)savedGroup.HeroClass);
            GroupInstances[group.HeroClass] = group;
            // The saved level is reached by repeating AddClassLevel from a new group's level. A
            // saved level at or below that level adds nothing.
            while (group.Level < savedGroup.Level)
            {
                group.AddClassLevel();
            }
            foreach (int itemId in savedGroup.Items)
            {
                group.AddItem(ItemsManager.Instance.GetItem(itemId));
            }
        }
        // Life comes from the save as it is, not from the group's maximum.
        Heroes = save.Heroes.Select(h => new HeroInstance { HeroClass = (HeroClass)h.ClassType, Life = h.Life }).ToList();
        Encounters = save.Encounters.Select(e => new Encounter((Encounter.EncounterType)e.EncounterType, e.Enemies.Select(t => (EnemyType)t).ToArray())).ToList();
    }

    private static DailyDate ToDailyDate(DateTime date)
    {
        // Only down to the second. Milliseconds and the DateTime kind are not kept.
        return new DailyDate { Year = date.Year, Month = date.Month, Day = date.Day, Hour = date.Hour, Minute = date.Minute, Second = date.Second };
    }

    private static DateTime ToDateTime(DailyDate date)
    {
        // A missing date or a year of 0 is read as "never" and gives DateTime.MinValue.
        if (date == null || date.Year == 0)
        {
            return DateTime.MinValue;
        }
        return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second);
    }
}
