using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One enemy type: the AI class that drives it and that class's parameters, its pace, the arena it
/// sets up, its bestiary entry and the path of its visual prefab.
/// </summary>
public class EnemyData : UnitData
{
    public EnemyType EnemyType;
    /// <summary>
    /// Name of a BaseAI subclass, resolved by AIFactory.
    /// </summary>
    public string EnemyAiClass;
    /// <summary>
    /// Entries read by position by the AI class's constructor.
    /// </summary>
    public List<FieldData> AIParams = new List<FieldData>();
    /// <summary>
    /// Seconds between two action sequences.
    /// </summary>
    public float WaveDelay = 1f;
    public SpecialGameplayType SpecialGameplayType;
    /// <summary>
    /// -1 keeps the world's environment.
    /// </summary>
    public int WorldEnvironmentIndex = -1;
    public bool IsBoss;
    /// <summary>
    /// In a harder run an enemy without a hard version gets a random arena hazard when this is set,
    /// more damage when it is not.
    /// </summary>
    public bool CanBeHarder;

    [Header("Bestiary")]
    public bool InBestiary = true;
    /// <summary>
    /// The base type that a variant's kills count for; None for a base entry.
    /// </summary>
    public EnemyType EnemyTypeBestiary = EnemyType.None;
    public int BestiaryIndex;
    public int WorldIndexBestiary = -1;

    /// <summary>
    /// Resources path of the visual prefab, which carries ActorView and EnemyVisual.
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
                Debug.LogError("Can't load enemy visual " + VisualPath + " for " + EnemyType);
        }
        return m_visual;
    }
}
