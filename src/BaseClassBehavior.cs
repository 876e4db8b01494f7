using UnityEngine;

/// <summary>
/// What a hero class does in a fight: its spell, its attack and the hooks a group calls while it
/// fights. Classes without their own behaviour (fire magician, healer, mana healer, bard) cast
/// their spell from here. LeaderCapacity is set while a leader of the class leads the group.
/// </summary>
public class BaseClassBehavior
{
    public HeroClass HeroClass;
    public BaseCapacity LeaderCapacity;

    /// <summary>
    /// Seconds a bard boost stays on its cases.
    /// </summary>
    public const float BardBoostDuration = 6f;

    protected bool HasLeader
    {
        get { return LeaderCapacity != null; }
    }

    /// <summary>
    /// Temporary groups (summons) are not part of the player's run and die with the fight.
    /// </summary>
    public virtual bool IsTemporary
    {
        get { return false; }
    }

    public static BaseClassBehavior Create(HeroClass heroClass)
    {
        BaseClassBehavior behavior;
        switch (heroClass)
        {
            case HeroClass.Archer:
                behavior = new ArcherBehavior();
                break;
            case HeroClass.Barbarian:
                behavior = new BarbarianBehavior();
                break;
            case HeroClass.Warrior:
                behavior = new WarriorBehavior();
                break;
            case HeroClass.Ninja:
                behavior = new NinjaBehavior();
                break;
            case HeroClass.Necromancer:
                behavior = new NecromancerBehavior();
                break;
            case HeroClass.Peasant:
                behavior = new PeasantBehavior();
                break;
            case HeroClass.Merchant:
                behavior = new MerchantBehavior();
                break;
            case HeroClass.Vampyr:
                behavior = new VampyrBehavior();
                break;
            case HeroClass.Skeleton:
                behavior = new SkeletonBehavior();
                break;
            case HeroClass.Sheep:
                behavior = new SheepBehavior();
                break;
            default:
                behavior = new BaseClassBehavior();
                break;
        }
        behavior.HeroClass = heroClass;
        return behavior;
    }

    internal virtual bool CanAttack()
    {
        return true;
    }

    internal virtual bool IsSpellAvailable()
    {
        return true;
    }

    internal virtual bool CanMove()
    {
        return true;
    }

    internal virtual bool IsRange()
    {
        return true;
    }

    internal virtual bool CanTakeDamage(HeroGroupView group)
    {
        return true;
    }

    internal virtual bool CanRegenMana()
    {
        return true;
    }

    public virtual bool CanUseSpellAfterFight()
    {
        return false;
    }

    /// <summary>
    /// True when the class itself takes the life its group steals, so the group does not heal.
    /// </summary>
    internal virtual bool LifeStealForOther()
    {
        return false;
    }

    internal virtual float GetDamage(float damage, float damageMultiplier)
    {
        return damage * damageMultiplier;
    }

    /// <summary>
    /// The projectile or slash a hero of the class throws at each attack.
    /// </summary>
    internal virtual GameObject GetAttackPrefab()
    {
        ResourcesFight resource;
        switch (HeroClass)
        {
            case HeroClass.FireMagician:
                resource = ResourcesFight.AttackFireMagician;
                break;
            case HeroClass.Healer:
            case HeroClass.ManaHealer:
                resource = ResourcesFight.AttackHealer;
                break;
            case HeroClass.Bard:
                resource = ResourcesFight.AttackBardRed;
                break;
            case HeroClass.Archer:
                resource = ResourcesFight.AttackArcher;
                break;
            default:
                resource = ResourcesFight.AttackWarrior;
                break;
        }
        return ResourcesManager.Instance.GetResource(ResourcesCollection.Fight, resource);
    }

    internal virtual bool CanLaunchSpell(HeroGroupView group)
    {
        if (HeroClass == HeroClass.FireMagician)
        {
            return TutorialManager.IsGamePaused() || (group.GetTarget() != null && group.GetTarget().Attackable);
        }
        return true;
    }

    public virtual void LaunchSpell(HeroGroupView group)
    {
        if (LeaderCapacity != null)
            LeaderCapacity.ApplyLeaderSpellEffect(group);

        switch (HeroClass)
        {
            case HeroClass.FireMagician:
                FireBall(group);
                break;
            case HeroClass.Healer:
                HealAllGroups(group);
                break;
            case HeroClass.ManaHealer:
                GiveMana(group);
                break;
            case HeroClass.Bard:
                BoostRow(group);
                break;
        }
    }

    /// <summary>
    /// A fireball on the target worth fifteen attacks of the whole group: at the first level it
    /// finishes the tutorial's wounded target (350 life) on its own.
    /// </summary>
    void FireBall(HeroGroupView group)
    {
        EnemyView target = group.GetTarget();
        if (target == null && MainGameplay.Instance.Enemies.Count > 0)
            target = MainGameplay.Instance.Enemies[0];
        if (target == null || group.GetCase() == null)
            return;

        GameObject spell = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.SpellFireMagician);
        spell.transform.position = group.GetCase().transform.position;
        BulletTarget bullet = spell.GetComponent<BulletTarget>();
        bullet.Damage = group.GetGroupDamage() * 15f;
        bullet.Target = target;
    }

    /// <summary>
    /// Every group heals by one attack of the healer group.
    /// </summary>
    void HealAllGroups(HeroGroupView group)
    {
        float heal = group.GetGroupDamage();
        foreach (HeroGroupView other in MainGameplay.Instance.PlayerGroups)
        {
            if (other.Heal(heal) && other.GetCase() != null)
            {
                GameObject fx = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.HealSpell);
                fx.transform.position = other.GetCase().transform.position;
                Object.Destroy(fx, 1f);
            }
        }
    }

    /// <summary>
    /// Every other group gains 10 mana per mana healer.
    /// </summary>
    void GiveMana(HeroGroupView group)
    {
        foreach (HeroGroupView other in MainGameplay.Instance.PlayerGroups)
        {
            if (other == group)
                continue;
            other.AddMana(10 * group.UnitsCount);
            if (other.GetCase() != null)
            {
                GameObject fx = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.ManaHealSpell);
                fx.transform.position = other.GetCase().transform.position;
                Object.Destroy(fx, 1f);
            }
        }
    }

    /// <summary>
    /// Boosts the damage of the bard's row for BardBoostDuration; each bard adds 10%.
    /// </summary>
    void BoostRow(HeroGroupView group)
    {
        if (group.GetCase() == null)
            return;
        for (int x = 0; x < Board.Size; x++)
        {
            BoardCase boardCase = MainGameplay.Instance.Board.GetCaseAt(x, group.GetCase().Y);
            BoostSpell boost = ResourcesManager.Instance.Instantiate<BoostSpell>(ResourcesCollection.Fight, ResourcesFight.BoostBard);
            boost.Initialize(boardCase, BoostSpell.BoostType.Damage, 1f + 0.1f * group.UnitsCount, BardBoostDuration);
            MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(boost.gameObject);
        }
    }

    internal virtual void StartFight(HeroGroupView playerGroup)
    {
    }

    internal virtual void EndFight(HeroGroupView group)
    {
    }

    internal virtual void Update(HeroGroupView group)
    {
    }

    internal virtual void EnterCase(HeroGroupView group, BoardCase boardCase)
    {
    }

    internal virtual void ExitCase(HeroGroupView group, BoardCase boardCase)
    {
    }

    internal virtual void UnitLost(HeroGroupView group)
    {
    }

    /// <summary>
    /// A leader capacity acting on the spell; called by ApplyLeaderSpellEffect when the spell is
    /// cast.
    /// </summary>
    internal virtual void AddEffect(CapacityType value, HeroGroupView group)
    {
    }

    internal virtual void RemoveEffect(int value)
    {
    }

    /// <summary>
    /// Called when the leader capacity is given to the group, and when it is taken away.
    /// </summary>
    internal virtual void OnApply(CapacityType capacityType)
    {
    }

    internal virtual void OnUnApply(CapacityType capacityType)
    {
    }
}
