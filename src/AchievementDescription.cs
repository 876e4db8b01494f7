/*
 * Pairs an achievement type with its display text; AchievementsManager finds entries by type.
 */
using System;
using UnityEngine;

[Serializable]
public class AchievementDescription
{
    public AchievementType AchievementType;
    public string          Text;
}
