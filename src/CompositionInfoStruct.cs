/*
 * Holds one team composition as serializable data: its hero classes, how many of each, a price, a
 * lock flag, a name and the leader instances attached to it. GetLeader searches that leader list,
 * and CompositionComparer orders compositions by price, lowest first.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class CompositionInformation
{
    public int ID;

    public HeroClass[] Classes;
    public int[] CountClasses;
    public int Price;
    public bool Locked;
    public string Name;

    List<LeaderInstance> m_leaderDatas = new List<LeaderInstance>();
    public List<LeaderInstance> LeaderDatas
    {
        get { return m_leaderDatas; }
        set { m_leaderDatas = value; }
    }
    /// <summary>
    /// Each of the first three classes starts with a count of 3, so the classes array is expected
    /// to hold at least three entries.
    /// </summary>
    public CompositionInformation(HeroClass[] classes)
    {
        Classes = classes;
        CountClasses = new int[3];
        CountClasses[0] = 3;
        CountClasses[1] = 3;
        CountClasses[2] = 3;
    }

    public CompositionInformation()
    {
    }

    /// <summary>
    /// Returns the first leader whose HeroClass matches, or null when none does.
    /// </summary>
    public LeaderInstance GetLeader(HeroClass heroClass)
    {
        foreach(LeaderInstance instance in m_leaderDatas)
        {
            if (instance.HeroClass == heroClass)
                return instance;
        }
        return null;
    }
}
internal class CompositionComparer : IComparer<CompositionInformation>
{
    public int Compare(CompositionInformation x, CompositionInformation y)
    {
        return x.Price.CompareTo(y.Price);
    }
}
