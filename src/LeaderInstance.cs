/*
 * Wraps a LeaderGenerated record from the save types so that each property reads and writes
 * straight through to it. ToData and GetData both return that same object, so any change made
 * through this wrapper also shows in the data that is handed out. Class and capacity are kept as
 * ints and cast on the way in and out.
 */
using System;
using static com.pelnerix.dts.GlobalSave.Types;
using UnityEngine;


public class LeaderInstance : HeroInstance
{
    LeaderGenerated m_data;
    public LeaderInstance()
    {
        m_data = new LeaderGenerated();
    }

    public LeaderInstance(LeaderGenerated data)
    {
        m_data = data;
    }

    public int LeaderType { get {  return m_data.Type; } set { m_data.Type = value;} }
    public override HeroClass HeroClass { get { return (HeroClass)m_data.HeroClass; } set { m_data.HeroClass = (int)value; } }

    public float LifeMax { get { return m_data.LifeMax; } set { m_data.LifeMax = value; } }
    public override float Life { get { return m_data.Life; } set { m_data.Life = value; } }

    /// <summary>
    /// The record keeps attack as an int, so a set value is cut down, e.g. 12.7 is stored as 12.
    /// </summary>
    public float Attack { get { return m_data.Attack; } set { m_data.Attack = (int)value; } }
    public int Level { get { return m_data.Level; } set { m_data.Level = value; } }
    public int XP { get { return m_data.Xp; } set { m_data.Xp = value; } }
    public string Name { get { return m_data.Name; } set { m_data.Name = value; } }

    public CapacityType LeaderCapacity { get { return (CapacityType)m_data.Capacity; } set { m_data.Capacity = (int)value; } }

    public LeaderGenerated ToData()
    {
        return m_data;
    }
    internal LeaderGenerated GetData()
    {
        return m_data;
    }
}
