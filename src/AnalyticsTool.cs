/*
 * Writes game analytics events to the Unity console. Each public method passes a fixed event name,
 * equal to its own name, and its arguments in declared order to Send. Send logs them as a single
 * line at once, and nothing is stored, batched or sent anywhere else.
 */
using UnityEngine;

/// <summary>
/// The game's analytics events, each logged with its parameters.
/// </summary>
public static class AnalyticsTool
{
    private static void Send(string eventName, params object[] parameters)
    {
        // Parameters are joined with ", " after the name, so StartFight(3) logs "Analytics
        // StartFight 3". An event without parameters, such as LevelComplete, ends with a trailing
        // space.
        Debug.Log("Analytics " + eventName + " " + string.Join(", ", parameters));
    }

    public static void Crash(string condition, string stackTrace)
    {
        Send("Crash", condition, stackTrace);
    }

    public static void StartFight(int enemyType)
    {
        Send("StartFight", enemyType);
    }

    public static void LevelComplete()
    {
        Send("LevelComplete");
    }

    public static void ChooseFountain(string choice)
    {
        Send("ChooseFountain", choice);
    }

    public static void ChooseEvent(object gameEvent, int choiceIndex, string choiceText)
    {
        // The event object is logged through its ToString, followed by the chosen index and the
        // choice text.
        Send("ChooseEvent", gameEvent, choiceIndex, choiceText);
    }

    public static void AchievementUnlocked(int index)
    {
        Send("AchievementUnlocked", index);
    }

    public static void BuyLeader(int boxIndex)
    {
        Send("BuyLeader", boxIndex);
    }

    public static void BuyLeaderMoreInfo(int boxIndex, int timePlayed, int crowns, int leaderCount)
    {
        Send("BuyLeaderMoreInfo", boxIndex, timePlayed, crowns, leaderCount);
    }

    public static void UnlockClassic(int crowns, int timePlayed, int leaderCount, int gems, int gemsSinceInstall)
    {
        Send("UnlockClassic", crowns, timePlayed, leaderCount, gems, gemsSinceInstall);
    }

    public static void UnlockChapter(int chapter, int price, int crowns, int timePlayed, int gemsSinceInstall)
    {
        Send("UnlockChapter", chapter, price, crowns, timePlayed, gemsSinceInstall);
    }

    public static void UnlockChapterWithCrown(int chapter, int crowns, int timePlayed, int gemsSinceInstall)
    {
        Send("UnlockChapterWithCrown", chapter, crowns, timePlayed, gemsSinceInstall);
    }

    public static void RateYes()
    {
        Send("RateYes");
    }

    public static void RateNo()
    {
        Send("RateNo");
    }
}
