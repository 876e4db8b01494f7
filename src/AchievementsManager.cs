/*
 * Tracks achievement progress for the current adventure by matching its AchievementInstance list,
 * by position, to the AchievementState slots saved in the AdventureState for its level.
 * ValidateAchievement, FailAchievement and CheckValueThenValidate find the first instance of a
 * type and move that slot to JustDone or Fail. CloseAchievement marks a slot Done and calls
 * AddCrowns(1) outside daily challenges. CheckVictoryAchievements runs the checks after a won
 * adventure, reading values from the progress tracker. ResetAchievements clears every slot that is
 * not Done. None of these paths lowers a Done slot.
 */
using System.Collections.Generic;
using static com.pelnerix.dts.GlobalSave.Types;
using UnityEngine;

public class AchievementsManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one reachable here.
    /// </summary>
    public static AchievementsManager Instance;

    public List<AchievementDescription> Achievements;

    AchievementsProgressTracker m_progressTracker;

    /// <summary>
    /// Lazily creates a tracker on first read; the setter can swap in another one, which all later
    /// checks then read.
    /// </summary>
    public AchievementsProgressTracker ProgressTracker
    {
        get
        {
            if (m_progressTracker == null) m_progressTracker = new AchievementsProgressTracker();

            return m_progressTracker;
        }
        set { m_progressTracker = value; }
    }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Linear search returning the first description of that type, or null if none matches.
    /// </summary>
    public AchievementDescription GetAchievement(AchievementType type)
    {
        foreach (AchievementDescription item in Achievements)
        {
            if (item.AchievementType == type) return item;
        }
        return null;
    }

    /// <summary>
    /// Reads CurrentAdventure without a null check, so an adventure must be active; returns the
    /// first instance of the type or null.
    /// </summary>
    public AchievementInstance GetAchievementInstance(AchievementType type)
    {
        foreach (AchievementInstance item in AdventureManager.Instance.CurrentAdventure.Achievements)
        {
            if (item.Type == type) return item;
        }
        return null;
    }

    /// <summary>
    /// Non-Done slots go back to None; single-run types lose their count, while several-run types
    /// keep it and copy it into TempAchievementCount. The result is saved at once.
    /// </summary>
    public void ResetAchievements()
    {
        if (AdventureManager.Instance.CurrentAdventure == null) return;

        AdventureState adventureState = GetAdventureState(AdventureManager.Instance.CurrentAdventure.LevelIndex);
        int            i              = 0;

        foreach (AchievementState achievementState in adventureState.Achievements)
        {
            if (achievementState.CompletionState != (int) AchievementCompletion.Done)
            {
                // Slot i is paired with the adventure's i-th achievement, so both lists must share
                // the same order.
                if (IsMultipleRunAchievement(AdventureManager.Instance.CurrentAdventure[i].Type) == false)
                    achievementState.AchievementCount = 0;
                else
                    achievementState.TempAchievementCount = achievementState.AchievementCount;

                achievementState.CompletionState = (int) AchievementCompletion.None;
            }

            i++;
        }

        SaveManager.Instance.SaveGlobal();
    }

    public void CloseAchievement(int index)
    {
        AdventureState adventureState = GetAdventureState(AdventureManager.Instance.CurrentAdventure.LevelIndex);
        // Done is final: Validate, Fail and the value checks all return early on it.
        adventureState.Achievements[index].CompletionState = (int) AchievementCompletion.Done;

        // The crown is skipped for daily challenges, but the slot is still closed and reported to
        // analytics.
        if (!AdventureManager.Instance.CurrentAdventure.DailyChallenge) PlayerGameplay.Instance.AddCrowns(1);

        AnalyticsTool.AchievementUnlocked(index);
    }

    /// <summary>
    /// Returns None when no adventure is active; otherwise casts the stored int back to the enum.
    /// </summary>
    public AchievementCompletion GetAchievementCompletion(int index)
    {
        if (AdventureManager.Instance.CurrentAdventure == null) return AchievementCompletion.None;

        AdventureState adventureState = GetAdventureState(AdventureManager.Instance.CurrentAdventure.LevelIndex);

        return (AchievementCompletion) adventureState.Achievements[index].CompletionState;
    }

    /// <summary>
    /// Returns -1 as a no-adventure value, so callers can tell it apart from a real count of 0.
    /// </summary>
    public int GetAchievementValue(int index)
    {
        if (AdventureManager.Instance.CurrentAdventure == null) return -1;

        AdventureState adventureState = GetAdventureState(AdventureManager.Instance.CurrentAdventure.LevelIndex);

        return adventureState.Achievements[index].AchievementCount;
    }

    /// <summary>
    /// Writes only the count; the completion state is left as it is.
    /// </summary>
    public void SetAchievementValue(int index, int value)
    {
        if (AdventureManager.Instance.CurrentAdventure == null)
        {
            Debug.LogError("no adventure !");
            return;
        }

        Debug.Log("Set achievement " + index + " " + value);

        AdventureState adventureState = GetAdventureState(AdventureManager.Instance.CurrentAdventure.LevelIndex);

        adventureState.Achievements[index].AchievementCount = value;
    }

    /// <summary>
    /// None or JustDone becomes JustDone, while Done and Fail are kept, so a goal failed during the
    /// run stays failed at victory.
    /// </summary>
    public void ValidateAchievement(AchievementType type)
    {
        if (AdventureManager.Instance.CurrentAdventure == null) return;

        AdventureState adventureState = GetAdventureState(AdventureManager.Instance.CurrentAdventure.LevelIndex);
        int            i              = 0;

        // i tracks the position in the instance list and indexes the matching saved slot; only the
        // first instance of the type is handled.
        foreach (AchievementInstance item in AdventureManager.Instance.CurrentAdventure.Achievements)
        {
            if (item.Type == type)
            {
                if (adventureState.Achievements[i].CompletionState == (int) AchievementCompletion.Done) return;
                if (adventureState.Achievements[i].CompletionState == (int) AchievementCompletion.Fail) return;

                adventureState.Achievements[i].CompletionState = (int) AchievementCompletion.JustDone;

                break;
            }

            i += 1;
        }
    }

    public void FailAchievement(AchievementType type)
    {
        if (AdventureManager.Instance.CurrentAdventure == null) return;

        AdventureState adventureState = GetAdventureState(AdventureManager.Instance.CurrentAdventure.LevelIndex);
        int            i              = 0;

        // Same positional pairing as ValidateAchievement; only the first instance of the type is
        // marked.
        foreach (AchievementInstance item in AdventureManager.Instance.CurrentAdventure.Achievements)
        {
            if (item.Type == type)
            {
                // Fail overrides JustDone but never Done.
                if (adventureState.Achievements[i].CompletionState == (int) AchievementCompletion.Done) return;

                adventureState.Achievements[i].CompletionState = (int) AchievementCompletion.Fail;

                break;
            }

            i += 1;
        }
    }

    /// <summary>
    /// Finds the saved state for a level by linear search. With create true a missing state is
    /// added to AdventuresStates; with create false the result can be null.
    /// </summary>
    public AdventureState GetAdventureState(int levelIndex, bool create = true)
    {
        AdventureState adventureState = null;

        foreach (AdventureState item in PlayerGameplay.Instance.AdventuresStates)
        {
            if (item.LevelIndex == levelIndex)
            {
                adventureState = item;
                break;
            }
        }

        if (adventureState == null && create)
        {
            adventureState            = new AdventureState();
            adventureState.LevelIndex = levelIndex;
            PlayerGameplay.Instance.AdventuresStates.Add(adventureState);
        }

        // Any state with an empty list, new or loaded, gets three blank slots, so callers can
        // index slots 0 to 2 without checking.
        if (adventureState != null && adventureState.Achievements.Count == 0)
        {
            adventureState.Achievements.Add(new AchievementState());
            adventureState.Achievements.Add(new AchievementState());
            adventureState.Achievements.Add(new AchievementState());
        }

        return adventureState;
    }

    /// <summary>
    /// Achievement types that the current adventure does not use are skipped, because the search
    /// loops find no match.
    /// </summary>
    public void CheckVictoryAchievements()
    {
        // OnWin runs before any tracker value below is read, so those reads see whatever it
        // updates.
        ProgressTracker.OnWin();

        // Flag-style goals validate on victory unless something called FailAchievement for them
        // during the run.
        ValidateAchievement(AchievementType.EndAdventure);
        ValidateAchievement(AchievementType.DontBeHit);
        ValidateAchievement(AchievementType.DontLoseUnit);
        ValidateAchievement(AchievementType.DontBuyItem);
        ValidateAchievement(AchievementType.DontRecruitHero);
        ValidateAchievement(AchievementType.FinishWithoutSpell);
        ValidateAchievement(AchievementType.NeverBeEatenWorm);

        CheckValueThenValidate(AchievementType.GoldOnEnd, PlayerGameplay.Instance.Gold);
        CheckValueThenValidate(AchievementType.GoldGain, ProgressTracker.GoldGainedRun);
        CheckValueThenValidate(AchievementType.GoldGainSeveralRun, ProgressTracker.GoldGainedTotal);

        // Timers are floored to whole seconds: 59.9 becomes 59, which passes a less-than goal with
        // Value 59.
        CheckValueThenValidate(AchievementType.BeatAdventureTimer, Mathf.FloorToInt(ProgressTracker.GetTimerValue(AchievementsProgressTracker.TimerType.Adventure)));
        CheckValueThenValidate(AchievementType.BeatBossTimer, Mathf.FloorToInt(ProgressTracker.GetTimerValue(AchievementsProgressTracker.TimerType.Boss)));

        CheckValueThenValidate(AchievementType.DamageTakenRun, ProgressTracker.DamageTaken);

        CheckValueThenValidate(AchievementType.MoreThanXHeroInGroup, GameplayTools.GetHighestHeroCount());
        CheckValueThenValidate(AchievementType.MoreThanXHeroTotal, GameplayTools.GetAllGroupHeroesCount());
        CheckValueThenValidate(AchievementType.DontBeHitXTimes, ProgressTracker.HitCount);
        CheckValueThenValidate(AchievementType.DontBeHitXTimesBoss, ProgressTracker.HitCountBoss);
        CheckValueThenValidate(AchievementType.LoseLessThanXHeroRun, ProgressTracker.UnitLost);

        // Several-run goals are checked against the tracker's running totals rather than this
        // run's values alone.
        CheckValueThenValidate(AchievementType.KillBossXTimesSeveralRun, ProgressTracker.BossKillCount);

        CheckValueThenValidate(AchievementType.ToadEatXBomb, ProgressTracker.ToadBombEaten);
        CheckValueThenValidate(AchievementType.QueenChangeColor, ProgressTracker.QueenColorChanged);

        CheckValueThenValidate(AchievementType.LaunchXFireBall, ProgressTracker.FireBallLaunched);
        CheckValueThenValidate(AchievementType.HealXHealth, ProgressTracker.HealValue);

        CheckValueThenValidate(AchievementType.HealXHealthSeveralRun, ProgressTracker.HealValueSeveralRun);
        CheckValueThenValidate(AchievementType.DoXHardFight, ProgressTracker.HardFightCount);

        CheckValueThenValidate(AchievementType.DoXHardFightSeveralRun, ProgressTracker.HardFightCountSeveralRun);
        CheckValueThenValidate(AchievementType.LaunchXSpell, ProgressTracker.SpellLauched);

        // FinishWithXLeader is validated only when the tracker reports a leader; it is never
        // failed here.
        if (ProgressTracker.HasLeader())
        {
            ValidateAchievement(AchievementType.FinishWithXLeader);
        }
    }

    /// <summary>
    /// Records the run value as the count, then sets Fail or JustDone. With Value 3 on a less-than
    /// type, 3 validates and 4 fails. An earlier Fail remains, because the check at the end still
    /// sees it.
    /// </summary>
    public void CheckValueThenValidate(AchievementType type, int runValue)
    {
        if (AdventureManager.Instance.CurrentAdventure == null) return;

        AdventureState adventureState = GetAdventureState(AdventureManager.Instance.CurrentAdventure.LevelIndex);
        int            i              = 0;

        // Only the first instance matching the type is checked.
        foreach (AchievementInstance item in AdventureManager.Instance.CurrentAdventure.Achievements)
        {
            if (item.Type == type)
            {
                // A Done slot also keeps its stored count, because this return comes before the
                // count is written.
                if (adventureState.Achievements[i].CompletionState == (int) AchievementCompletion.Done) return;

                bool               lessThanValue = item.LessThanValue;

                adventureState.Achievements[i].AchievementCount = runValue;

                // Equality passes both ways. For a non-less-than goal such as GoldOnEnd with Value
                // 100, a run value of 99 fails and 100 passes.
                if (lessThanValue && runValue > item.Value)
                {
                    adventureState.Achievements[i].CompletionState = (int) AchievementCompletion.Fail;
                }
                else if (!lessThanValue && runValue < item.Value)
                {
                    adventureState.Achievements[i].CompletionState = (int) AchievementCompletion.Fail;
                }

                if (adventureState.Achievements[i].CompletionState == (int) AchievementCompletion.Fail) return;

                adventureState.Achievements[i].CompletionState = (int) AchievementCompletion.JustDone;

                return;
            }

            i += 1;
        }
    }

    /// <summary>
    /// These four types keep their counts through ResetAchievements; every other type returns false
    /// and is reset.
    /// </summary>
    public bool IsMultipleRunAchievement(AchievementType type)
    {
        switch (type)
        {
            case AchievementType.GoldGainSeveralRun:        return true;
            case AchievementType.KillBossXTimesSeveralRun:  return true;
            case AchievementType.HealXHealthSeveralRun:     return true;
            case AchievementType.DoXHardFightSeveralRun:    return true;
        }

        return false;
    }
}
