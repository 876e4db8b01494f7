using UnityEngine;

/// <summary>
/// A bonus held by a group instance: a level-up, a leader capacity or an item effect. Type says
/// what it does and Value how much; the flags tell where it came from.
/// </summary>
public class BaseCapacity
{
    public CapacityType Type = CapacityType.None;
    public float Value;
    public bool LeaderCapacity;
    public bool ItemCapacity;

    public void Initialize(float value)
    {
        Value = value;
    }

    /// <summary>
    /// A leader's rare capacities change the class spell, so casting hands them to the class
    /// behaviour; common capacities act at the start of a fight instead.
    /// </summary>
    public void ApplyLeaderSpellEffect(HeroGroupView group)
    {
        if (Type >= CapacityType.BaseLeaderFirstCapacity && Type <= CapacityType.BaseLeaderFourthCapacity)
        {
            group.ClassBehavior.AddEffect(Type, group);
        }
    }

    /// <summary>
    /// Effects that happen once when a fight starts, for the group holding the capacity.
    /// </summary>
    public void StartFight(HeroGroupView group)
    {
        switch (Type)
        {
            case CapacityType.HealStartFight:
            case CapacityType.HealOnStart:
            case CapacityType.LeaderCommonCapacityHealOnStart:
                group.Heal(Value);
                break;
            case CapacityType.InitialShield:
            case CapacityType.InitialShieldGroup:
            case CapacityType.LeaderCommonCapacityShield:
                if (group.GetCase() != null)
                    WarriorBehavior.CreateShield(group.GetCase(), group, Mathf.Max(1f, Value));
                break;
            case CapacityType.GiveGoldFight:
            case CapacityType.LeaderCommonCapacityGoldOnStart:
                GameplayTools.AddGold(group, (int)Value);
                break;
            case CapacityType.LeaderCommonCapacitySpellOnStart:
                group.AddMana(100);
                break;
            case CapacityType.StartStunEnemy:
                foreach (EnemyView enemy in MainGameplay.Instance.Enemies)
                    enemy.Stun(Value);
                break;
        }
    }
}
