using System;
using UnityEngine;

/// <summary>
/// One leader the shop can summon: its class and rarity, its stats at level 1 and what each level
/// adds, its spell, and the colours that its class visual swaps for it.
/// </summary>
public class LeaderData : ScriptableObject
{
	public int LeaderType;
	public string Name;
	public HeroClass Class;
	public LeaderRarity Rarity;
	public CapacityType Capacity;

	public float LifeMax;
	public int Attack;
	public float LifePerLevel;
	public int AttackPerLevel;

	public Color[] ColorsToReplace;

	/// <summary>
	/// Resources path of the prefab holding the leader's ActorView; loaded on first use.
	/// </summary>
	public string VisualPath;

	[NonSerialized]
	private GameObject m_visual;

	public GameObject GetOrLoadVisual()
	{
		if (m_visual == null)
		{
			m_visual = Resources.Load<GameObject>(VisualPath);
			if (m_visual == null)
			{
				Debug.LogError("No visual for leader " + LeaderType + " at " + VisualPath);
			}
		}
		return m_visual;
	}
}
