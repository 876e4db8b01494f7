/*
 * Holds one achievement goal of an adventure: its type, target Value, class and Reward.
 */
using System;

[Serializable]
public class AchievementInstance
{
    public AchievementType Type;
    public int             Value;
    public HeroClass       Class;
    public int             Reward;


    /// <summary>
    /// True for types whose run value must stay at or below Value rather than reach it;
    /// CheckValueThenValidate uses it to pick the comparison.
    /// </summary>
    public bool LessThanValue
    {
        get { return Type == AchievementType.BeatBossTimer || Type == AchievementType.BeatAdventureTimer || Type == AchievementType.DontBeHitXTimes || Type == AchievementType.DontBeHitXTimesBoss || Type == AchievementType.LoseLessThanXHeroRun || Type == AchievementType.QueenChangeColor; }
    }
}
