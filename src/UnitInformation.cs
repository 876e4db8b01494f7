using System;

/// <summary>
/// A unit as it stands in a fight: a copy of its data's name and life that the fight may change
/// without touching the data.
/// </summary>
[Serializable]
public class UnitInformation
{
    public string Name;
    public float LifeMax;

    UnitData m_unitData;

    public UnitInformation(UnitData unitData)
    {
        m_unitData = unitData;
    }

    public UnitData UnitData
    {
        get { return m_unitData; }
    }
}
