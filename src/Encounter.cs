using System;
using System.Collections.Generic;

/// <summary>
/// Represents an encounter
/// </summary>
[Serializable]
public class Encounter
{
	/// <summary>
	/// Type of encounter
	/// </summary>
	public enum EncounterType
	{
		NormalFight,
		HardFight,
		BossFight,
	}
	/// <summary>
	/// Type of encounter
	/// </summary>
	public EncounterType Type;
	/// <summary>
	/// Enemies present in the encounter
	/// </summary>
	public List<EnemyType> Enemies = new List<EnemyType>();

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="type"></param>
	/// <param name="enemies"></param>
	public Encounter(EncounterType type, params EnemyType[] enemies)
	{
		Type = type;
		Enemies.AddRange(enemies);
	}

	/// <summary>
	/// Returns amount of gem wone for the encounter type
	/// </summary>
	/// <returns></returns>
	public int GetGemWon()
	{
		// Reward amounts come from gameplay data; an unknown type gives 0.
		if (Type == EncounterType.NormalFight)
		{
			return MainGameplay.Instance.Datas.GemsPerFightNormal;
		}
		else if (Type == EncounterType.HardFight)
		{
			return MainGameplay.Instance.Datas.GemsPerFightHard;
		}
		else if (Type == EncounterType.BossFight)
		{
			return MainGameplay.Instance.Datas.GemsPerFightBoss;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Returns amount of XP wone for the encounter type
	/// </summary>
	/// <returns></returns>
	public int GetXPWon()
	{
		// Same mapping as GetGemWon, using the XP values.
		if (Type == EncounterType.NormalFight)
		{
			return MainGameplay.Instance.Datas.XpPerFightNormal;
		}
		else if (Type == EncounterType.HardFight)
		{
			return MainGameplay.Instance.Datas.XpPerFightHard;
		}
		else if (Type == EncounterType.BossFight)
		{
			return MainGameplay.Instance.Datas.XpPerFightBoss;
		}
		else
		{
			return 0;
		}
	}


}
