using System.Collections.Generic;
using Hashmap;
using UnityEngine;

/// <summary>
/// The data of every enemy type, by type, and the hard version that a harder run fights instead.
/// </summary>
public class EnemyInformations : MonoBehaviour
{
    public static EnemyInformations Instance;

    public List<EnemyData> Enemies = new List<EnemyData>();
    public SerializableHashmap<EnemyType, EnemyType> HardVersions = new SerializableHashmap<EnemyType, EnemyType>();

    private Dictionary<EnemyType, EnemyData> m_enemiesDic;

    public Dictionary<EnemyType, EnemyData> EnemiesDic
    {
        get
        {
            if (m_enemiesDic == null)
            {
                m_enemiesDic = new Dictionary<EnemyType, EnemyData>();
                foreach (EnemyData data in Enemies)
                {
                    if (data != null)
                        m_enemiesDic[data.EnemyType] = data;
                }
            }
            return m_enemiesDic;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The hard version of a type when it has one with data, and true; a type that is already a
    /// hard version is kept, also with true. Any other type is kept, with false.
    /// </summary>
    public EnemyType GetHardType(EnemyType type, out bool alreadyHarder)
    {
        EnemyType hardType;
        if (HardVersions.TryGetValue(type, out hardType) && EnemiesDic.ContainsKey(hardType))
        {
            alreadyHarder = true;
            return hardType;
        }

        alreadyHarder = HardVersions.ContainsValue(type);
        return type;
    }
}
