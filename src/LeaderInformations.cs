using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every leader of the game, several per class and rarity, the cumulative XP that each level needs,
/// and the material that swaps a class visual's colours for a leader's.
/// </summary>
public class LeaderInformations : MonoBehaviour
{
	public static LeaderInformations Instance;

	public List<LeaderData> LeadersInfos;

	/// <summary>
	/// Index n is the total XP a leader needs to go from level n to level n + 1; index 0 is the
	/// start of level 1.
	/// </summary>
	public int[] XpLeaderPerLevel;

	public Material MaterialUISwapColor;

	private void Awake()
	{
		Instance = this;
	}

	public LeaderData GetLeaderFromType(int leaderType)
	{
		foreach (LeaderData leader in LeadersInfos)
		{
			if (leader.LeaderType == leaderType)
				return leader;
		}
		Debug.LogError("No leader of type " + leaderType);
		return null;
	}

	public LeaderRarity GetRarity(LeaderInstance leader)
	{
		return GetLeaderFromType(leader.LeaderType).Rarity;
	}

	public LeaderData GetRandomLeader()
	{
		return LeadersInfos[Random.Range(0, LeadersInfos.Count)];
	}

	/// <summary>
	/// One of the leaders of this class and rarity, picked at random.
	/// </summary>
	public LeaderData GetLeaderFromClassRarity(HeroClass heroClass, LeaderRarity rarity)
	{
		List<LeaderData> candidates = LeadersInfos.FindAll(l => l.Class == heroClass && l.Rarity == rarity);
		if (candidates.Count == 0)
		{
			Debug.LogError("No leader of class " + heroClass + " and rarity " + rarity);
			return null;
		}
		return candidates[Random.Range(0, candidates.Count)];
	}

	/// <summary>
	/// Rolls the rarity (Rarity3 with rarity3Chance, Rarity2 with rarity2Chance, else Rarity1), then
	/// a leader of that rarity among the classes given. When none of the classes has that rarity,
	/// the next lower rarity is tried.
	/// </summary>
	public LeaderData GetAvailableClassRandomLeader(List<HeroClass> classes, float rarity2Chance, float rarity3Chance)
	{
		float roll = Random.value;
		LeaderRarity rarity = LeaderRarity.Rarity1;
		if (roll < rarity3Chance)
			rarity = LeaderRarity.Rarity3;
		else if (roll < rarity3Chance + rarity2Chance)
			rarity = LeaderRarity.Rarity2;

		for (int r = (int)rarity; r >= (int)LeaderRarity.Rarity1; r--)
		{
			List<LeaderData> candidates = LeadersInfos.FindAll(l => classes.Contains(l.Class) && l.Rarity == (LeaderRarity)r);
			if (candidates.Count > 0)
				return candidates[Random.Range(0, candidates.Count)];
		}

		Debug.LogError("No leader for the available classes");
		return GetRandomLeader();
	}

	public LeaderInstance GetLeaderInstance(int leaderType)
	{
		return new LeadersGenerator().GenerateLeader(GetLeaderFromType(leaderType));
	}

	/// <summary>
	/// A fresh leader of this rarity, one the player does not have yet when there is one left.
	/// </summary>
	public LeaderInstance GetNewLeaderInstance(LeaderRarity rarity)
	{
		List<LeaderData> candidates = LeadersInfos.FindAll(l => l.Rarity == rarity && !PlayerGameplay.Instance.HasLeader(l.LeaderType));
		if (candidates.Count == 0)
			candidates = LeadersInfos.FindAll(l => l.Rarity == rarity);

		return new LeadersGenerator().GenerateLeader(candidates[Random.Range(0, candidates.Count)]);
	}
}
