/// <summary>
/// Achievement goals a run can track, covering run completion, avoiding losses or hits, timers,
/// gold, healing, spells and hero counts. Values follow declaration order.
/// </summary>
public enum AchievementType
{
    EndAdventure,
    DontLoseUnit,
    DontBeHit,
    BeatBossTimer,
    BeatAdventureTimer,
    DontBuyItem,
    DontRecruitHero,
    GoldOnEnd,
    GoldGain,
    GoldGainSeveralRun,
    DamageTakenRun,
    MoreThanXHeroInGroup,
    MoreThanXHeroTotal,
    DontBeHitXTimes,
    DontBeHitXTimesBoss,
    LoseLessThanXHeroRun,
    KillBossXTimesSeveralRun,
    FinishWithXLeader,
    ToadEatXBomb,
    LaunchXFireBall,
    FinishWithoutSpell,
    HealXHealth,
    HealXHealthSeveralRun,
    NeverBeEatenWorm,
    DoXHardFight,
    DoXHardFightSeveralRun,
    LaunchXSpell,
    QueenChangeColor,
}
