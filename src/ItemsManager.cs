using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every item of the game and the item picks of the rewards. A drop first draws a power from the
/// table of its fight kind, raised by the run's item power pool, then an item of that power.
/// </summary>
public class ItemsManager : MonoBehaviour
{
    public static ItemsManager Instance;

    public List<ItemDescription> ItemTypes = new List<ItemDescription>();

    /// <summary>
    /// Weights of Common, Rare, Epic and Legendary for each kind of fight.
    /// </summary>
    public float[] NormalFightPowerWeights = { 70, 25, 5, 0 };
    public float[] HardFightPowerWeights = { 30, 50, 18, 2 };
    public float[] BossPowerWeights = { 0, 40, 45, 15 };

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public ItemDescription GetDescription(int id)
    {
        return ItemTypes.Find(item => item.ID == id);
    }

    /// <summary>
    /// A new item of that ID; null when no item has it.
    /// </summary>
    public HeroItem GetItem(int id)
    {
        ItemDescription description = GetDescription(id);
        if (description == null)
        {
            return null;
        }
        return new HeroItem(description);
    }

    public HeroItem GetItemNormalFight()
    {
        return GetItemByPower(DrawPower(NormalFightPowerWeights));
    }

    public HeroItem GetItemHardFight()
    {
        return GetItemByPower(DrawPower(HardFightPowerWeights));
    }

    public HeroItem GetItemBoss()
    {
        return GetItemByPower(DrawPower(BossPowerWeights));
    }

    /// <summary>
    /// A random item of that power; when none has it, the nearest lower power, then the nearest
    /// higher. Relic asks for a relic that no group holds yet, any relic when all are held.
    /// </summary>
    public HeroItem GetItemByPower(ItemDescription.ItemPower power)
    {
        if (power == ItemDescription.ItemPower.Relic)
        {
            return GetRelic();
        }

        for (int p = (int)power; p >= 0; p--)
        {
            HeroItem item = GetRandomItem(d => !d.IsRelic && (int)d.Power == p);
            if (item != null)
                return item;
        }
        for (int p = (int)power + 1; p < (int)ItemDescription.ItemPower.Relic; p++)
        {
            HeroItem item = GetRandomItem(d => !d.IsRelic && (int)d.Power == p);
            if (item != null)
                return item;
        }
        return null;
    }

    public HeroItem GetRelic()
    {
        List<int> held = new List<int>();
        if (PlayerGameplay.Instance != null)
        {
            foreach (GroupInstance group in PlayerGameplay.Instance.GroupInstances.Values)
                held.AddRange(group.GetItemsID());
        }
        HeroItem relic = GetRandomItem(d => d.IsRelic && !held.Contains(d.ID));
        if (relic == null)
            relic = GetRandomItem(d => d.IsRelic);
        return relic;
    }

    HeroItem GetRandomItem(System.Predicate<ItemDescription> match)
    {
        List<ItemDescription> candidates = ItemTypes.FindAll(match);
        if (candidates.Count == 0)
            return null;
        return new HeroItem(candidates[Random.Range(0, candidates.Count)]);
    }

    /// <summary>
    /// Each point of the run's item power pool raises the drawn power by one, up to Legendary.
    /// </summary>
    ItemDescription.ItemPower DrawPower(float[] weights)
    {
        float total = 0;
        foreach (float weight in weights)
            total += weight;

        int power = 0;
        float draw = Random.Range(0f, total);
        for (int i = 0; i < weights.Length; i++)
        {
            if (draw < weights[i])
            {
                power = i;
                break;
            }
            draw -= weights[i];
            power = i;
        }

        if (SaveManager.Instance != null && SaveManager.Instance.CurrentRunSave != null)
            power += SaveManager.Instance.CurrentRunSave.ItemsPowerPool;

        return (ItemDescription.ItemPower)Mathf.Min(power, (int)ItemDescription.ItemPower.Legendary);
    }
}
