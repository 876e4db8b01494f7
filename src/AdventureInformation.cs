using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One adventure of the chooser: its fixed team, worlds (1-based), starting difficulty and item
/// power, run effects and the three achievements whose states are kept per LevelIndex. A Seed of
/// -1 lets the player build the team.
/// </summary>
public class AdventureInformation : ScriptableObject
{
	public int LevelIndex;
	public int Seed;
	public List<int> Worlds = new List<int>();
	public int CompositionID;
	public CompositionInformation Composition;
	public List<RunEffectType> RunEffects = new List<RunEffectType>();
	public List<AchievementInstance> Achievements = new List<AchievementInstance>();
	public int WorldDifficulty;
	public int ItemsPowerPool;
	public bool DailyChallenge;
	public int TutorialIndex;
	public bool ShowRating;

	public AchievementInstance this[int index]
	{
		get { return Achievements[index]; }
	}
}
