/*
 * Handles the necromancer, whose spell summons a Skeleton unit. The spell needs a free board case
 * and fewer skeletons than HeroPerClassMax. Leader capacities raise the Skeleton class's maximum
 * life (OnApply, undone by OnUnApply), forward the second capacity to the skeleton group's own
 * behavior, or give that group vampyrism.
 */
using UnityEngine;

internal class NecromancerBehavior : BaseClassBehavior
{
    internal override bool CanLaunchSpell(HeroGroupView group)
    {
        BoardCase result = MainGameplay.Instance.Board.GetFreeCase();
        return result != null;
    }

    public override void LaunchSpell(HeroGroupView group)
    {
        // With a leader, the new skeleton takes the class-wide LifeMaxInternal, which OnApply may
        // have raised. In every case it then starts at full life.
        HeroView result = MainGameplay.Instance.AddHero(HeroCreator.Instance.CreateUnit(HeroClass.Skeleton));
        if(result != null)
        {
            if (HasLeader)
                result.LifeMax = HeroInformations.Instance.Heroes[HeroClass.Skeleton].LifeMaxInternal;
            result.Life = result.LifeMax;
        }

        if (LeaderCapacity != null)
            LeaderCapacity.ApplyLeaderSpellEffect(group);
    }

    internal override bool IsSpellAvailable()
    {
        return GameplayTools.GetHeroCount(HeroClass.Skeleton) < MainGameplay.Instance.Datas.HeroPerClassMax;
    }

    /// <summary>
    /// Does nothing when no skeleton group exists. The second capacity is passed on to the
    /// skeletons' behavior, where SkeletonBehavior turns it into a timed damage buff.
    /// </summary>
    internal override void AddEffect(CapacityType value, HeroGroupView group)
    {
        HeroGroupView skeletonGroup = MainGameplay.Instance.GetGroup(HeroClass.Skeleton);
        if (skeletonGroup == null)
        { 
            return;
        }
        switch (value)
        {
            case CapacityType.BaseLeaderSecondCapacity:
                skeletonGroup.ClassBehavior.AddEffect(value, skeletonGroup);
                break;
            case CapacityType.BaseLeaderFourthCapacity:
                skeletonGroup.VampyrismValue = 1;
                break;
        }
    }

    internal override void RemoveEffect(int value)
    {
        HeroGroupView skeletonGroup = MainGameplay.Instance.GetGroup(HeroClass.Skeleton);
        if (skeletonGroup == null)
        {
            return;
        }
        switch ((CapacityType)value)
        {
            case CapacityType.BaseLeaderFourthCapacity:
                skeletonGroup.VampyrismValue = 0;
                break;
        }
    }

    /// <summary>
    /// BaseLeaderFirstCapacity adds NecromancerSkeletonLife[0] and BaseLeaderThirdCapacity adds
    /// NecromancerSkeletonLife[1]. Other capacity types add no life beyond the AddLifeMax call with
    /// 0.
    /// </summary>
    internal override void OnApply(CapacityType capacityType)
    {
        int? phaseIndex = null;
        HeroInformations.Instance.AddLifeMax(HeroClass.Skeleton, 0);
        switch (capacityType)
        {
            case CapacityType.BaseLeaderFirstCapacity:
                phaseIndex = 0;
                break;
            case CapacityType.BaseLeaderThirdCapacity:
                phaseIndex = 1;
                break;
        }
        if (phaseIndex.HasValue)
            HeroInformations.Instance.AddLifeMax(HeroClass.Skeleton, MainGameplay.Instance.Datas.NecromancerSkeletonLife[phaseIndex.Value]);
    }

    /// <summary>
    /// Removes the same indexed amount that OnApply added, then runs RemoveEffect so that an
    /// unapplied fourth capacity also clears the skeletons' vampyrism.
    /// </summary>
    internal override void OnUnApply(CapacityType capacityType)
    {
        int? index = null;
        switch (capacityType)
        {
            case CapacityType.BaseLeaderFirstCapacity:
                index = 0;
                break;
            case CapacityType.BaseLeaderThirdCapacity:
                index = 1;
                break;
        }
        if (index.HasValue)
            HeroInformations.Instance.RemoveLifeMax(HeroClass.Skeleton, MainGameplay.Instance.Datas.NecromancerSkeletonLife[index.Value]);
        RemoveEffect((int)capacityType);
    }

    internal override GameObject GetAttackPrefab()
    {
        return ResourcesManager.Instance.GetResource(ResourcesCollection.Fight, ResourcesFight.AttackNecromancer);
    }
}
