using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base statistics and sprites of a hero class. Range 0 is melee. LifeMaxInternal is LifeMax
/// plus the bonus that leader capacities add during a run (skeletons of a necromancer leader).
/// </summary>
public class ClassData : ScriptableObject
{
	public HeroClass HeroClass;
	public float LifeMax;
	public float Damage;
	public int Range;
	public float DamageUpPerLevel;
	public float LifeUpPerlevel;
	public int Cost;
	public float MoveSpeed = 2f;
	public Sprite DefaultSprite;
	public List<Sprite> IdleSprites = new List<Sprite>();

	[NonSerialized]
	private float m_lifeMaxBonus;

	public float LifeMaxInternal
	{
		get { return LifeMax + m_lifeMaxBonus; }
	}

	public void AddLifeMax(float value)
	{
		m_lifeMaxBonus += value;
	}

	public void RemoveLifeMax(float value)
	{
		m_lifeMaxBonus = Mathf.Max(0f, m_lifeMaxBonus - value);
	}
}
