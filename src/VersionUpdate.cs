/*
 * Migrates a player's saved data after the game version changes. Initialize turns the application
 * version into a number and records the version the save came from. CheckChangement then starts
 * UpdateRoutine on the main menu scene. The routine runs up to four migration steps in a fixed
 * order, each gated by how old the stored version is. Every step ends by calling NextCheck, which
 * sets m_next; the routine polls that flag once per frame before going on, and at the end it
 * records the current version and saves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static com.pelnerix.dts.GlobalSave.Types;
using UnityEngine;
using UnityEngine.Events;

public class VersionUpdate
{
    // VARIABLES
    private static VersionUpdate s_instance = null;
    /// <summary>
    /// Set by NextCheck when a migration step finishes; UpdateRoutine waits on it between steps.
    /// </summary>
    private bool m_next = false;
    private bool m_initialized = false;
    /// <summary>
    /// Stays at -1 until Initialize or CurrentVersion parses Application.version.
    /// </summary>
    private int m_currentVersion = -1;
    /// <summary>
    /// The version the save came from; it is compared against the thresholds 20, 26, 100 and 104 to
    /// choose which migrations run.
    /// </summary>
    private int m_oldVersion = -1;

    // PROPERTIES
    public static VersionUpdate Instance
    {
        // Creates the instance lazily on first access; the setter can replace it.
        get
        {
            if (s_instance == null)
            {
                s_instance = new VersionUpdate();
            }
            
            return s_instance;
        }
        set => s_instance = value;
    }

    public int CurrentVersion
    {
        get
        {
            // Parses the version only while the cached value is not positive, so later reads reuse
            // it.
            if (m_currentVersion <= 0)
            {
                m_currentVersion = ConvertVersionToInt(Application.version);
            }

            return m_currentVersion;
        }
    }

    //EVENTS
    public void Initialize(int previousVersion)
    {
        // Only the first call takes effect, so the previous version cannot be overwritten once it
        // is set.
        if (m_initialized == true)
        {
            return;
        }

        m_currentVersion = ConvertVersionToInt(Application.version);

        m_oldVersion = previousVersion;
        m_initialized = true;

    }

    /// <summary>
    /// Initialize must run first, or the routine logs a message and stops.
    /// </summary>
    public void CheckChangement()
    {
        // The coroutine needs a running MonoBehaviour as its host; without the main menu scene
        // nothing happens.
        if (MainMenuScene.Instance != null)
        {
            MainMenuScene.Instance.StartCoroutine(UpdateRoutine());
        }
    }

    // PRIVATE/PROTECTED METHODES
    IEnumerator UpdateRoutine()
    {
        if (m_initialized == false)
        {
            Debug.Log("The script is not Initialized");
            yield break;
        }
        m_next = false;

        // The confirmation panel only registers RerollLeaderList as its confirm action, so the
        // routine moves past this step once that action runs and calls NextCheck.
        if (m_oldVersion < 20 && PlayerGameplay.Instance.LeadersUnlocked.Count > 0)
        {
            if (PlayerGameplay.Instance.LeadersUnlocked.Count > 0)
            {
                MainMenuScene.ShowConfirmationPanel("LEADER_REROLL", false, new UnityAction(RerollLeaderList), null);
            }
        }
        else
        {
            NextCheck();
        }

        while (!m_next)
        {
            yield return new WaitForEndOfFrame();
        }

        m_next = false;


        // Saves from before version 26 with leaders merge duplicate leaders of the same type.
        if (m_oldVersion < 26 && PlayerGameplay.Instance.LeadersUnlocked.Count > 0)
        {
            if (PlayerGameplay.Instance.LeadersUnlocked.Count > 0)
            {
                RerollLeaderUnique();
            }
        }
        else
        {
            NextCheck();
        }

        while (!m_next)
        {
            yield return new WaitForEndOfFrame();
        }


        if (m_oldVersion < 100)
        {
            CheckClassicModes();
        }
        else
        {
            NextCheck();
        }


        while (!m_next)
        {
            yield return new WaitForEndOfFrame();
        }

        m_next = false;


        if (m_oldVersion < 104)
        {
            ValidateCrownIntegrity();
        }
        else
        {
            NextCheck();
        }


        while (!m_next)
        {
            yield return new WaitForEndOfFrame();
        }

        m_next = false;

        // Marks all migrations as done in memory before the global save is written.
        m_oldVersion = m_currentVersion;
        if (SaveManager.Instance != null)
        {
            SaveManager.Instance.SaveGlobal();
        }
    }

    private void NextCheck()
    {
        m_next = true;
    }

    /// <summary>
    /// Copies the list before clearing it, so the loop still sees the old leaders while it rebuilds
    /// the live list.
    /// </summary>
    protected void RerollLeaderList()
    {

        //Catch all leader chosen
        List<LeaderInstance> listLeader = new List<LeaderInstance>(PlayerGameplay.Instance.LeadersUnlocked);
        PlayerGameplay.Instance.LeadersUnlocked.Clear();
        LeadersGenerator generator = new LeadersGenerator();
        //Add same Leader in Gameplay data
        foreach (LeaderInstance leader in listLeader)
        {
            // Rarity comes from the leader's name through GetLeaderRarity, and class plus rarity
            // select the data for the regenerated leader.
            LeaderData data = LeaderInformations.Instance.GetLeaderFromClassRarity(leader.HeroClass, GetLeaderRarity(leader.Name));
            LeaderInstance instance = generator.GenerateLeader(data);
            // Runs Level - 1 level-ups. For example, a level 3 leader gets two GiveLevelLeader
            // calls, and its old XP is written back before each call.
            for (int i = 1; i < leader.Level; i++)
            {
                instance.XP = leader.XP;
                generator.GiveLevelLeader(instance);
            }

            PlayerGameplay.Instance.LeadersUnlocked.Add(instance);
        }
        if (SaveManager.Instance != null)
        {
            SaveManager.Instance.SaveGlobal();
        }

        NextCheck();

    }

    /// <summary>
    /// Maps the listed names to Rarity1 or Rarity2; any other name, including an unmatched
    /// spelling, falls back to Rarity3.
    /// </summary>
    private LeaderRarity GetLeaderRarity(string name)
    {
        LeaderRarity rarity = LeaderRarity.Rarity3;

        switch(name)
        {
            case "Granpapa":
                rarity = LeaderRarity.Rarity1;
                break;
            case "Mirbolos":
                rarity = LeaderRarity.Rarity2;
                break;
            case "Olaf":
                rarity = LeaderRarity.Rarity1;
                break;
            case "Erik":
                rarity = LeaderRarity.Rarity2;
                break;
            case "Orphée":
                rarity = LeaderRarity.Rarity1;
                break;
            case "Limenius":
                rarity = LeaderRarity.Rarity2;
                break;
            case "Norbert":
                rarity = LeaderRarity.Rarity1;
                break;
            case "Robert":
                rarity = LeaderRarity.Rarity2;
                break;
            case "Livda":
                rarity = LeaderRarity.Rarity1;
                break;
            case "Von Spas":
                rarity = LeaderRarity.Rarity2;
                break;
            case "Saru-Mana":
                rarity = LeaderRarity.Rarity1;
                break;
            case "Managast":
                rarity = LeaderRarity.Rarity2;
                break;
            case "Marco":
                rarity = LeaderRarity.Rarity1;
                break;
            case "Polo":
                rarity = LeaderRarity.Rarity2;
                break;
            case "Zach Aries":
                rarity = LeaderRarity.Rarity1;
                break;
            case "Kim Ler":
                rarity = LeaderRarity.Rarity2;
                break;
            case "Satoshi":
                rarity = LeaderRarity.Rarity1;
                break;
            case "Gaemon":
                rarity = LeaderRarity.Rarity2;
                break;
            case "Gueth":
                rarity = LeaderRarity.Rarity1;
                break;
            case "Ropar":
                rarity = LeaderRarity.Rarity2;
                break;
            case "Vlad":
                rarity = LeaderRarity.Rarity1;
                break;
            case "Drake":
                rarity = LeaderRarity.Rarity2;
                break;
            case "Sir Berge-Flan":
                rarity = LeaderRarity.Rarity1;
                break;
            case "Sir Otach":
                rarity = LeaderRarity.Rarity2;
                break;
            default:
                break;
        }

        return rarity;
    }


    protected void RerollLeaderUnique()
    {
        // Groups the unlocked leaders by LeaderType; leaderToAdd keeps each type once, in the
        // order it first appears, so the rebuilt list keeps that order.
        Dictionary<int, List<LeaderInstance>> doublons = new Dictionary<int, List<LeaderInstance>>();
        List<int> leaderToAdd = new List<int>();

        foreach (LeaderInstance leader in PlayerGameplay.Instance.LeadersUnlocked)
        {
            if (doublons.ContainsKey(leader.LeaderType))
            {
                doublons[leader.LeaderType].Add(leader);
            }
            else
            {
                doublons.Add(leader.LeaderType, new List<LeaderInstance>() { leader });
            }

            if (!leaderToAdd.Contains(leader.LeaderType))
            {
                leaderToAdd.Add(leader.LeaderType);
            }
        }

        LeadersGenerator generator = new LeadersGenerator();

        PlayerGameplay.Instance.LeadersUnlocked.Clear();
        int xpTotal = 0;
        foreach (int leaderType in leaderToAdd)
        {
            LeaderData data = LeaderInformations.Instance.GetLeaderFromType(leaderType);
            LeaderInstance instance = generator.GenerateLeader(data);
            // With duplicates, the copy with the highest XP is kept. The strict comparison keeps
            // the earliest copy on a tie.
            if (doublons[leaderType].Count > 1)
            {
                //Get the leader with the highest XP
                int index = 0;
                int xpHighest = -1;
                for (int i = 0; i < doublons[leaderType].Count; i++)
                {
                    if (doublons[leaderType][i].XP > xpHighest)
                    {
                        xpHighest = doublons[leaderType][i].XP;
                        index = i;
                    }
                }

                //Give level to this leader
                for (int i = 1; i < doublons[leaderType][index].Level; i++)
                {
                    instance.XP = doublons[leaderType][index].XP;
                    generator.GiveLevelLeader(instance);
                }

                //Stock le reste de l'XP
                for (int i = 0; i < doublons[leaderType].Count; i++)
                {
                    if (i == index)
                    {
                        continue;
                    }

                    xpTotal += doublons[leaderType][i].XP;
                    if (data.Rarity == LeaderRarity.Rarity1)
                    {
                        xpTotal += MainMenuScene.Instance.Datas.LeaderRemovedXPGivenBronze;
                    }
                    else if (data.Rarity == LeaderRarity.Rarity2)
                    {
                        xpTotal += MainMenuScene.Instance.Datas.LeaderRemovedXPGivenSilver;
                    }
                    else if (data.Rarity == LeaderRarity.Rarity3)
                    {
                        xpTotal += MainMenuScene.Instance.Datas.LeaderRemovedXPGivenGold;
                    }
                }
            }
            else
            {
                for (int i = 1; i < doublons[leaderType][0].Level; i++)
                {
                    instance.XP = doublons[leaderType][0].XP;
                    generator.GiveLevelLeader(instance);
                }
            }

            PlayerGameplay.Instance.LeadersUnlocked.Add(instance);
        }

        //Give remaining XP by dividing them across all team not counting the last position.
        if (xpTotal != 0)
        {
            // The divisor is the leader count minus one, floored at 1 so a single leader does not
            // cause a division by zero. For example, 101 XP with 3 leaders gives 101 / 2 = 50, and
            // 50 is added to every leader in the list.
            int nbLeaderToShare = PlayerGameplay.Instance.LeadersUnlocked.Count - 1;
            if(nbLeaderToShare == 0)
            {
                nbLeaderToShare = 1;
            }
            int xpToEach = xpTotal / nbLeaderToShare;
            foreach (LeaderInstance leader in PlayerGameplay.Instance.LeadersUnlocked)
            {
                AddXPLeader(leader, xpToEach);
            }
        }


        if (SaveManager.Instance != null)
        {
            SaveManager.Instance.SaveGlobal();
        }

        NextCheck();

    }

    /// <summary>
    /// Adds XP and levels the leader up while the XP reaches the threshold stored at the index
    /// equal to its current level.
    /// </summary>
    public void AddXPLeader(LeaderInstance leader, int experience)
    {
        // Stops at the end of the XpLeaderPerLevel table, so indexing by level cannot run past the
        // array.
        if(leader.Level >= LeaderInformations.Instance.XpLeaderPerLevel.Length)
        {
            return;
        }

        leader.XP += experience;
        int xpMaxLevel = LeaderInformations.Instance.XpLeaderPerLevel[leader.Level];
        LeadersGenerator generator = new LeadersGenerator();

        // Levels stop at 5. The recursive call with 0 XP checks the next threshold, so one large
        // gain can raise several levels.
        if (leader.XP >= xpMaxLevel && leader.Level < 5)
        {
            generator.GiveLevelLeader(leader);
            AddXPLeader(leader, 0);
        }
    }

    /// <summary>
    /// Old saves with the classic mode unlocked also get the hardcore mode, and the game saves only
    /// when that flag changes.
    /// </summary>
    private void CheckClassicModes()
    {
        if (PlayerGameplay.Instance.ClassicModeUnlocked)
        {
            PlayerGameplay.Instance.HardcoreModeUnlocked = true;

            if (SaveManager.Instance != null)
            {
                SaveManager.Instance.SaveGlobal();
            }
        }

        NextCheck();
    }

    /// <summary>
    /// Recalcule la somme totale des couronnes basée sur la persistance des achievements (CompletionState >= 2)
    /// pour corriger les incohérences des sauvegardes antérieures où PlayerGameplay.Crowns ne correspondait
    /// pas au veritable état.
    /// </summary>
    private void ValidateCrownIntegrity()
    {
        int currentStorageCrowns = PlayerGameplay.Instance.Crowns;
        int calculatedCrowns = 0;

        // Daily challenges are skipped. Each achievement whose CompletionState is at least 2
        // counts as one crown.
        foreach (AdventureInformation info in AdventureManager.Instance.AdventuresAvailable)
        {
            if (info.DailyChallenge)
            {
                continue;
            }

            AdventureState state = AchievementsManager.Instance.GetAdventureState(info.LevelIndex, true);
            foreach (var ach in state.Achievements)
            {
                if (ach.CompletionState >= 2)
                {
                    calculatedCrowns++;
                }
            }
        }

        // SetCrowns is called only when the stored and recomputed totals differ.
        if (currentStorageCrowns != calculatedCrowns)
        {
            PlayerGameplay.Instance.SetCrowns(calculatedCrowns);
        }

        NextCheck();
    }

    /// <summary>
    /// Removes the dots and parses the digits, so "1.0.4" becomes "104" and then 104. A version
    /// string with any other non-digit character makes int.Parse throw a FormatException.
    /// </summary>
    private int ConvertVersionToInt(string versionString)
    {
        //Supression des "."
        versionString = versionString.Replace(".", string.Empty);

        //Convertion en Int
        return int.Parse(versionString);
    }
}
