/*
 * Keeps the global composition list, reachable through Instance once Awake has run, and drops
 * every locked entry in Awake so that GetByID only ever sees unlocked compositions.
 */
using System.Collections.Generic;
using UnityEngine;

public class CompositionInformations : MonoBehaviour {
    public static CompositionInformations Instance;
    public List<CompositionInformation> CompositionInfos;

    /// <summary>
    /// Does a linear scan and returns null when no unlocked composition has the ID.
    /// </summary>
    public CompositionInformation GetByID(int id)
    {
        foreach(CompositionInformation composition in CompositionInfos)
        {
            if (composition.ID == id)
                return composition;
        }
        return null;
    }
    void Awake()
    {
        Instance = this;
        List<CompositionInformation> newCompositionList = new List<CompositionInformation>();
        foreach (CompositionInformation info in CompositionInfos)
        {
            if (info.Locked)
                continue;
            newCompositionList.Add(info);
        }
        CompositionInfos = newCompositionList;
    }
}
