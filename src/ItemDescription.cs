using System;
using UnityEngine;

/// <summary>
/// One item of the armory as the data lists it. The levels of an item share its Type and follow
/// each other by ID, so the next level of an item is found at the next IDs.
/// </summary>
[Serializable]
public class ItemDescription
{
    public enum ItemPower
    {
        Common,
        Rare,
        Epic,
        Legendary,
        Relic
    }

    public int ID;
    public int Type;
    public ItemPower Power;
    public bool IsRelic;
    public bool NotInArmory;
    public Sprite Sprite;
    public CapacityType Effect = CapacityType.MoreDamage;
    public float EffectValue;
}
