/*
 * Keeps one group's hero class, level and list of capacities, and works out the group's life and
 * attack from them. Capacities change only through AddCapacity and the two remove methods, and
 * each forwards the change to the group's view from MainGameplay when one exists, so the list and
 * the view stay in step. Item capacities each wrap a HeroItem, and the two item getters filter for
 * those. Stat getters and AddClassLevel return early or fall back to 1 when HeroInformations has
 * no entry for the class.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupInstance
{
    public HeroClass HeroClass;
    public int Level = 1;
    /// <summary>
    /// Only this class's own methods change the list; Capacities below hands it out read-only as an
    /// IEnumerable.
    /// </summary>
    List<BaseCapacity> m_capacities = new List<BaseCapacity>();

    public GroupInstance(HeroClass heroClass) { HeroClass = heroClass; }
    public IEnumerable<BaseCapacity> Capacities { get { return m_capacities; } }
    
    public List<int> GetItemsID()
    {
        List<int> items = new List<int>();
        foreach (BaseCapacity capacity in Capacities)
        {
            if(capacity is ItemCapacity c)
            {
                items.Add(c.Item.ID);
            }
        }
        return items;
    }

    public List<HeroItem> GetItems()
    {
        List<HeroItem> items = new List<HeroItem>();
        foreach (BaseCapacity capacity in Capacities)
        {
            if (capacity is ItemCapacity c)
            {
                items.Add(c.Item);
            }
        }
        return items;
    }

    /// <summary>
    /// The capacity goes into the list first; the view is told only if MainGameplay currently has a
    /// group for this class.
    /// </summary>
    public void AddCapacity(BaseCapacity baseCapacity)
    {
        m_capacities.Add(baseCapacity);
        HeroGroupView view = MainGameplay.Instance.GetGroup(HeroClass);
        if (view != null)
        {
            view.AddCapacityInternal(baseCapacity);
        }
    }

    internal void AddItem(HeroItem item)
    {
        ItemCapacity itemCapacity = new ItemCapacity(item);
        AddCapacity(itemCapacity);
    }
    
    public void AddClassLevel()
    {
        if(!HeroInformations.Instance.Heroes.ContainsKey(HeroClass))
        {
            return;
        }
        
        // Per-level gains halve with each level already reached. With DamageUpPerLevel 10, Level 1
        // gives divider 1 and +10, Level 2 gives divider 2 and +5, and Level 3 gives divider 4 and
        // ceil(2.5) = +3.
        float divider = Mathf.Pow(2, (Level-1));
        float addDamage = Mathf.CeilToInt(HeroInformations.Instance.Heroes[HeroClass].DamageUpPerLevel / divider);
        float addLife = Mathf.CeilToInt(HeroInformations.Instance.Heroes[HeroClass].LifeUpPerlevel / divider);

        
        MoreDamageCapacity damageCapacity = new MoreDamageCapacity();
        damageCapacity.Initialize(addDamage);
        MoreLifeCapacity lifeCapacity = new MoreLifeCapacity();
        lifeCapacity.Initialize(addLife);
        
        Debug.Log("add damage " + addDamage);
        Debug.Log("add life " + addLife);
        
        AddCapacity(damageCapacity);
        AddCapacity(lifeCapacity);
        // Level rises only after both capacities are added, so the next call divides by twice as
        // much.
        Level++;
    }


    public void RemoveLeaderCapacity()
    {
        BaseCapacity capacityToRemove = null;
        // The scan runs from the end, so only the most recently added leader capacity is removed,
        // and the loop stops there.
        for(int i=m_capacities.Count-1; i>=0;i--)
        {
            if (m_capacities[i].LeaderCapacity)
            {
                capacityToRemove = m_capacities[i];
                m_capacities.RemoveAt(i);
                break;
            }
        }
        // With no leader capacity there is nothing to remove, so the view is not touched.
        if (capacityToRemove == null)
        {
            return;
        }
        HeroGroupView view = MainGameplay.Instance.GetGroup(HeroClass);
        if (view != null)
        {
            view.RemoveCapacityInternal(capacityToRemove);
        }
    }

    internal void RemoveItem(HeroItem item)
    {
        BaseCapacity capacityToRemove = null;
        // Items match by reference, and only the latest matching capacity is removed.
        for (int i = m_capacities.Count - 1; i >= 0; i--)
        {
            if (m_capacities[i] is ItemCapacity itemCapacity && itemCapacity.Item == item)
            {
                capacityToRemove = m_capacities[i];
                m_capacities.RemoveAt(i);
                break;
            }
        }
        HeroGroupView view = MainGameplay.Instance.GetGroup(HeroClass);
        if (view != null)
        {
            view.RemoveCapacityInternal(capacityToRemove);
        }
    }

    public int GetLifeMax(bool withItems)
    {
        if (!HeroInformations.Instance.Heroes.ContainsKey(HeroClass))
        {
            return 1;
        }
        ClassData classData = HeroInformations.Instance.Heroes[HeroClass];
        // Life is built in stages. Flat bonuses come first, then each percent bonus is taken from
        // the total after the flat step, not compounded. With base 100, +20 flat and two 10%
        // bonuses, the result is 120 + 12 + 12 = 144.
        int lifeMax = (int)classData.LifeMax;
        foreach (BaseCapacity capacity in Capacities)
        {
            // Capacities flagged as ItemCapacity are left out here; item effects are only counted
            // in the withItems block.
            if(capacity is MoreLifeCapacity && !capacity.ItemCapacity)
            {
                lifeMax += (int)capacity.Value;
            }
        }
        int lifeMaxAfterBase = lifeMax;
        foreach (BaseCapacity capacity in Capacities)
        {
            if (capacity is MoreLifeCapacityPercent && !capacity.ItemCapacity)
            {
                lifeMax += Mathf.CeilToInt(lifeMaxAfterBase *capacity.Value/100f);
            }
        }

        if (withItems)
        {
            // Item percent bonuses use the total from before any item flat bonus is added, so item
            // flats and item percents do not stack on each other.
            int lifeMaxForItem = lifeMax;
            foreach (BaseCapacity capacity in Capacities)
            {
                if (!(capacity is ItemCapacity itemCapacity))
                {
                    continue;
                }
                if (itemCapacity.Item.Effect is MoreLifeCapacity)
                {
                    lifeMax +=  Mathf.CeilToInt(itemCapacity.Item.Effect.Value);
                }
            }

            foreach (BaseCapacity capacity in Capacities)
            {
                if (!(capacity is ItemCapacity itemCapacity))
                {
                    continue;
                }
                if (itemCapacity.Item.Effect is MoreLifeCapacityPercent)
                {
                    lifeMax += Mathf.CeilToInt( lifeMaxForItem * itemCapacity.Item.Effect.Value / 100f);
                }
            }
        }
        return lifeMax;
    }

    public int GetAttack(bool withItems)
    {
        if (!HeroInformations.Instance.Heroes.ContainsKey(HeroClass))
        {
            return 1;
        }
        ClassData classData = HeroInformations.Instance.Heroes[HeroClass];
        // Same staging as GetLifeMax: flat, then percent of the post-flat value, then item flats
        // and item percents taken from the pre-item total.
        int attack = (int)classData.Damage;
        foreach (BaseCapacity capacity in Capacities)
        {
            if (capacity is MoreDamageCapacity && !capacity.ItemCapacity)
            {
                attack += (int)capacity.Value;
            }
        }
        int attackAfterBase = attack;
        foreach (BaseCapacity capacity in Capacities)
        {
            if (capacity is MoreDamageCapacityPercent && !capacity.ItemCapacity)
            {
                attack += Mathf.CeilToInt(attackAfterBase * capacity.Value / 100f);
            }
        }

        if (withItems)
        {
            int attackForItems = attack;
            foreach (BaseCapacity capacity in Capacities)
            {
                if (!(capacity is ItemCapacity itemCapacity))
                {
                    continue;
                }
                if (itemCapacity.Item.Effect is MoreDamageCapacity)
                {
                    attack += Mathf.CeilToInt(itemCapacity.Item.Effect.Value);
                }
            }

            foreach (BaseCapacity capacity in Capacities)
            {
                if (!(capacity is ItemCapacity itemCapacity))
                {
                    continue;
                }
                if (itemCapacity.Item.Effect is MoreDamageCapacityPercent)
                {
                    attack += Mathf.CeilToInt(attackForItems * itemCapacity.Item.Effect.Value / 100f);
                }
            }
        }
        return attack;
    }
}
