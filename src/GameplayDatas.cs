/*
 * ScriptableObject of tuning values: stat tables, fight timers and rewards by fight kind,
 * per-class numbers, and sprites. GetStatValue and GetEventSpriteByEnum read their array at the
 * enum's integer value, so each array must follow its enum's declaration order and be long enough
 * for every value. GetClassColor and GetClassIcon search ClassVisuals in order and use the first
 * entry whose Class matches, so a later duplicate entry is never read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tuning numbers and shared sprites of the game, one asset held by the menu and the fight scenes.
/// </summary>
[CreateAssetMenu(fileName = "GameplayDatas", menuName = "Data/GameplayDatas", order = 1)]
public class GameplayDatas : ScriptableObject
{
    /// <summary>
    /// One class's colour and icon. ClassInventoryCanvas reads the icon through GetClassIcon for
    /// its class buttons.
    /// </summary>
    [Serializable]
    public class ClassVisual
    {
        public HeroClass Class;
        public Color Color = Color.white;
        public Sprite Icon;
    }

    /// <summary>
    /// Damage of each AttackType, indexed by its value.
    /// </summary>
    [Header("Stats")]
    public int[] AttackValues;
    /// <summary>
    /// Life of each HealthType, indexed by its value.
    /// </summary>
    public int[] HealthValues;
    public float HarderFightDamageMul = 1.5f;
    public float PercentLifeForNoBoss = 0.5f;
    public int HeroPerClassMax = 3;
    public int StunSpamReduction = 50;
    public float StunSpamReductionTimer = 3f;
    public LayerMask heroLayerMask;

    [Header("Fights")]
    public float TimerBeforeAttack = 1f;
    public float TimerNormalFight = 30f;
    public float TimerHardFight = 45f;
    public float TimerBossFight = 60f;
    public int GemsPerFightNormal = 5;
    public int GemsPerFightHard = 10;
    public int GemsPerFightBoss = 20;
    public int XpPerFightNormal = 10;
    public int XpPerFightHard = 20;
    public int XpPerFightBoss = 40;

    [Header("Leaders")]
    public int LeaderRemovedXPGivenBronze = 50;
    public int LeaderRemovedXPGivenSilver = 100;
    public int LeaderRemovedXPGivenGold = 200;
    public List<ClassVisual> ClassVisuals;

    [Header("Classes")]
    public int WarriorSpellShieldValuePerUnit = 4;
    public float WarriorShieldValueMul = 2f;
    public int[] WarriorHealBaseValue;
    public int[] WarriorHealOnSpellPerUnit;
    public float ArcherSpellStunInitialDuration = 1f;
    public float ArcherSpellIncrementalDuration = 0.5f;
    public float[] ArcherAdditionalStun;
    public int ArcherBuffOnSpell = 25;
    public int ArcherArrowNumber = 3;
    public float ArcherArrowInterval = 0.3f;
    public int BarbarianSpellDamagePerUnit = 10;
    public int[] BarbarianSpellAdditionalDamagePerUnit;
    public int BarbarianLeaderSpellDamagePerNeighborUnit = 2;
    public int PeasantBuffValue = 50;
    public float[] PeasantBuffTime;
    public float NinjaSpellDuration = 5f;
    public int NinjaLifeStealOnAttack = 10;
    public int[] NinjaHealOnSpell;
    public int[] NecromancerSkeletonLife;
    public int NecromancerSkeletonBuffValue = 50;
    public float NecromancerSkeletonBuffTime = 5f;
    public float SkeletonDamageFactor = 0.5f;
    public float MerchantGoldGainXSecond = 2f;
    public int[] MerchantSpellAdditionalCoinGain;
    public int MerchantCoinGoldValue = 5;
    public float VampyrSpellAllyDamage = 5f;
    public int VampyrSpellBaseDamage = 10;
    public int VampyrSpellMinDamageMul = 2;
    public int VampyrSpellDamageByUnitsMul = 1;
    public int VampyrFormulaBetterDamageByUnits = 2;
    public int[] VampyrSelfHealPercent;

    /// <summary>
    /// Event icons, indexed by GameEventIcon.
    /// </summary>
    [Header("Sprites")]
    public Sprite[] EventIconSprites;
    public Sprite EventCoinSprite;
    public Sprite EventHeartSprite;
    public Sprite EventSwordSprite;
    public Sprite EventDoorSprite;
    public Sprite[] EventClassSprite;
    public Sprite[] EventItemSpritePower;
    public Sprite NormalItemSprite;
    public Sprite NormalItemSpriteMain;
    public Sprite RelicItemSprite;
    public Sprite RelicItemSpriteMain;
    public Sprite ItemUnknownSprite;
    public Sprite[] ProgressBarSprites;
    public Sprite ProgressBarFailedSprite;
    public Sprite ProgressBarDoneSprite;

    /// <summary>
    /// Indexes directly with no bounds check. AttackType value 2 reads AttackValues[2], and a value
    /// past the end of the array throws IndexOutOfRangeException.
    /// </summary>
    public int GetStatValue(AttackType type)
    {
        return AttackValues[(int)type];
    }

    public int GetStatValue(HealthType type)
    {
        return HealthValues[(int)type];
    }

    /// <summary>
    /// White for a class with no entry.
    /// </summary>
    public Color GetClassColor(HeroClass heroClass)
    {
        ClassVisual visual = GetClassVisual(heroClass);
        return visual != null ? visual.Color : Color.white;
    }

    /// <summary>
    /// Returns null when the class has no entry, and ClassInventoryCanvas assigns that result
    /// straight to its button image.
    /// </summary>
    public Sprite GetClassIcon(HeroClass heroClass)
    {
        ClassVisual visual = GetClassVisual(heroClass);
        return visual != null ? visual.Icon : null;
    }

    /// <summary>
    /// Same indexing rule as GetStatValue: a GameEventIcon's integer value is its slot in
    /// EventIconSprites.
    /// </summary>
    public Sprite GetEventSpriteByEnum(GameEventIcon icon)
    {
        return EventIconSprites[(int)icon];
    }

    /// <summary>
    /// A linear search that returns the first match, or null when no entry matches, which the two
    /// callers above turn into their defaults.
    /// </summary>
    private ClassVisual GetClassVisual(HeroClass heroClass)
    {
        foreach (ClassVisual visual in ClassVisuals)
        {
            if (visual.Class == heroClass)
                return visual;
        }
        return null;
    }
}
