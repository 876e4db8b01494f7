/*
 * Builds translation keys from hero class and capacity names and looks them up through
 * TranslationBase. Class keys use the upper-cased enum name, so HeroClass.Bard gives
 * CLASS_BARD_NAME. Leader spell lookups choose a rare slot from 1 to 4 by matching the capacity's
 * enum name, or send common leader capacities to numbered common keys. GroupInformations is a
 * plain holder for a class, its base hero info and its capacities.
 */
using System.Collections.Generic;
using TranslationUtlity;
using UnityEngine;

public class GroupInformations
{
    public HeroClass Class;

    public HeroInformation       BaseHeroInformation;
    public List<BaseCapacity> Capacities = new List<BaseCapacity>();
}

public static class HeroesTranslation
{
    public static string GetClassName(HeroClass heroClass)
    {
        return TranslationBase.Instance.GetTranslationFor(string.Format("CLASS_{0}_NAME", heroClass.ToString().ToUpper()));
    }

    public static string GetSpellDesc(HeroClass heroClass)
    {
        return TranslationBase.Instance.GetTranslationFor(string.Format("CLASS_{0}_SPELL_DESC", heroClass.ToString().ToUpper()));
    }

    public static string GetSpellName(HeroClass heroClass)
    {
        return TranslationBase.Instance.GetTranslationFor(string.Format("CLASS_{0}_SPELL_NAME", heroClass.ToString().ToUpper()));
    }

    public static string GetLeaderBaseCapacityDesc(HeroClass heroClass)
    {
        return TranslationBase.Instance.GetTranslationFor(string.Format("CLASS_{0}_LEADER_BASE_CAPACITY_DESC", heroClass.ToString().ToUpper()));
    }

    public static string GetLeaderBaseCapacityName(HeroClass heroClass)
    {
        return TranslationBase.Instance.GetTranslationFor(string.Format("CLASS_{0}_LEADER_BASE_CAPACITY_NAME", heroClass.ToString().ToUpper()));
    }

    /// <summary>
    /// Substrings are tested in order and the first match wins. A name containing "LeaderSecond" on
    /// a Bard gives CLASS_BARD_RARE2_SPELL_DESC. A name matching none logs an error and returns
    /// null.
    /// </summary>
    public static string GetLeaderSpellDesc(HeroClass heroClass, CapacityType capacity)
    {
        string                     capacityName  = capacity.ToString();
        int                               rareIndex           = 0;

        if (capacityName.Contains("LeaderFirst")) rareIndex       = 1;
        else if (capacityName.Contains("LeaderSecond")) rareIndex = 2;
        else if (capacityName.Contains("LeaderThird")) rareIndex  = 3;
        else if (capacityName.Contains("LeaderFourth")) rareIndex = 4;
        else if (capacityName.Contains("LeaderCommon")) return GetCommonSpellDesc(capacity);

        if (rareIndex != 0)
            return TranslationBase.Instance.GetTranslationFor(string.Format("CLASS_{0}_RARE{1}_SPELL_DESC", heroClass.ToString().ToUpper(), rareIndex.ToString()));

        Debug.LogError("No leader spell containing this index");

        return null;
    }

    /// <summary>
    /// Uses the same substring mapping as GetLeaderSpellDesc, producing _SPELL_NAME keys instead.
    /// </summary>
    public static string GetLeaderSpellName(HeroClass heroClass, CapacityType capacity)
    {
        string capacityName   = capacity.ToString();
        int         rareIndex = 0;

        if (capacityName.Contains("LeaderFirst")) rareIndex       = 1;
        else if (capacityName.Contains("LeaderSecond")) rareIndex = 2;
        else if (capacityName.Contains("LeaderThird")) rareIndex  = 3;
        else if (capacityName.Contains("LeaderFourth")) rareIndex = 4;
        else if (capacityName.Contains("LeaderCommon")) return GetCommonSpellName(capacity);

        if (rareIndex != 0)
            return TranslationBase.Instance.GetTranslationFor(string.Format("CLASS_{0}_RARE{1}_SPELL_NAME", heroClass.ToString().ToUpper(), rareIndex.ToString()));

        Debug.LogError("No leader spell containing this index");

        return null;
    }

    /// <summary>
    /// The number in the key is the enum value minus 40, so a capacity valued 41 looks up
    /// CLASS_COMMON1_SPELL_NAME.
    /// </summary>
    static string GetCommonSpellName(CapacityType capacity)
    {
        int index = (int) capacity - 40;

        return TranslationBase.Instance.GetTranslationFor(string.Format("CLASS_COMMON{0}_SPELL_NAME", index.ToString()));
    }

    /// <summary>
    /// Uses the same offset as GetCommonSpellName: a value of 42 looks up CLASS_COMMON2_SPELL_DESC.
    /// </summary>
    static string GetCommonSpellDesc(CapacityType capacity)
    {
        int index = (int) capacity - 40;

        return TranslationBase.Instance.GetTranslationFor(string.Format("CLASS_COMMON{0}_SPELL_DESC", index.ToString()));
    }
}
