/*
 * Enumerates the steps an AI sequence can contain: waits, attacks, jumps and returns to the start
 * position, several with hero-targeted variants.
 */
using UnityEngine;
using Newtonsoft.Json;
/// <summary>
/// Members take consecutive values in declaration order, so inserting one shifts every later value.
/// </summary>
public enum AISequenceAction
{
    Wait0_1,
    Wait0_2,
    Wait0_3,
    Wait0_4,
    Wait0_5,
    Wait0_6,
    Wait0_7,
    Wait0_8,
    Wait0_9,
    Wait1,

    AnimationAttack1,
    AttackAround0,
    AttackAround1,
    AttackAround2,
    AttackAround3,
    AttackAround4,
    AttackAround5,
    AttackAround6,
    AttackAround7,
    AttackAround8,
    AttackAround9,
    AttackAround10,
    AttackAround11,
    AttackAroundRandom,
    JumpTo0,
    JumpTo1,
    JumpTo2,
    /// <summary>
    /// Wait2 takes the value after JumpTo2, and Wait3 comes after Wait5, so the number suffix does
    /// not give the order.
    /// </summary>
    Wait2,
    Wait4,
    Wait5,
    Wait3,
    AttackCase0,
    AttackCase1,
    AttackCase2,
    AttackCase3,
    AttackCase4,
    AttackCase5,
    AttackCase6,
    AttackCase7,
    AttackCase8,
    AttackCaseRnd,
    AttackSpecial1,
    Attack1,
    AttackAroundVertical,
    AttackAroundHorizontal,
    JumpToRandom,
    AttackSpecial2,
    AttackSpecial3,
    Attack2,
    AttackInterCase,
    Attack3,
    Attack4Case0,
    Attack4Case1,
    Attack4Case2,
    Attack4Case3,
    Attack4CaseRnd,
    ReturnToStartPosition,
    AnimationAttack2,
    AnimationAttack3,
    AttackAroundHero,
    AttackAroundHorizontalHero,
    AttackAroundVerticalHero,
    JumpToHero,
    AttackCaseHero,
    Attack4CaseHero,
    JumpToHeroTarget,
    AttackCaseNoHero,
    
    /// <summary>
    /// None is pinned far outside the consecutive range.
    /// </summary>
    None = 100000000

}
