using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every world a run can cross, in order; a run's WorldIndex indexes this list. The asset is read
/// from Resources the first time it is asked for.
/// </summary>
public class WorldsDefinitions : ScriptableObject
{
    public const string ResourcePath = "Datas/WorldsDefinitions";

    static WorldsDefinitions s_instance;

    public List<WorldDefinition> WorldsAvailable = new List<WorldDefinition>();

    public static WorldsDefinitions Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = Resources.Load<WorldsDefinitions>(ResourcePath);
            }
            return s_instance;
        }
    }
}
