using UnityEngine;

/// <summary>
/// Data asset shared by every kind of unit: the life scale that the gameplay datas turn into hit
/// points.
/// </summary>
public class UnitData : ScriptableObject
{
    public HealthType Life = HealthType.Normal;
}
