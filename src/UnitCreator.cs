/*
 * Singleton that builds a HeroInformation from the HeroInformations entry for a class, with a new
 * object each time. Plain units get a class picked at random from the player's composition and a
 * jittered cost. Leaders copy their stats from a LeaderInstance.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;


class HeroCreator
{
    public static HeroCreator Instance= new HeroCreator();
    private HeroCreator()
    {
        
    }

    public HeroInformation CreateUnit()
    {
        // The upper bound of the int Range is exclusive, so the index always lies within Classes.
        int unitTypeIndex = UnityEngine.Random.Range(0, PlayerGameplay.Instance.Composition.Classes.Length);
        HeroClass unitType = PlayerGameplay.Instance.Composition.Classes[unitTypeIndex];
        return CreateUnit(unitType);
    }

    internal HeroInformation CreateLeader(LeaderInstance leaderData)
    {
        HeroInformation unitInformation = GetByClass(leaderData.HeroClass);
        if (unitInformation == null)
        {
            Debug.LogError("can't find class" + leaderData.HeroClass);
        }
        unitInformation.LeaderData = leaderData;
        unitInformation.Damage = leaderData.Attack;
        unitInformation.LifeMax = leaderData.LifeMax;
        // A leader starts at full life.
        unitInformation.Life = unitInformation.LifeMax;
        unitInformation.MoveSpeed = 2f;
        unitInformation.Name = leaderData.Name;
        return unitInformation;
    }


    internal HeroInformation CreateUnit(HeroClass classType)
    {
        HeroInformation unitInformation = GetByClass(classType);
        if (unitInformation == null)
        {
            Debug.LogError("can't find class" + classType);
        }

        // The int Range upper bound is exclusive, so the cost shifts by -5 to +4, and the check
        // below then clamps it to at least 1.
        unitInformation.Cost += UnityEngine.Random.Range(-5, 5);
        unitInformation.MoveSpeed = 2f;
        if (unitInformation.Cost <= 0)
        {
            unitInformation.Cost = 1;
        }
        return unitInformation;
    }

    HeroInformation GetByClass(HeroClass classType)
    {
        return new HeroInformation(HeroInformations.Instance.Heroes[classType]);
      
    }
}
