using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug screen of the DebugGameEvent: choose fights or events, then one entry of the list shown;
/// the event waits while Waiting is set.
/// </summary>
public class DebugGameEventCanvas : MonoBehaviour
{
    /// <summary>
    /// One entry of the list: a text made from this prefab under ListParent.
    /// </summary>
    public GameObject PrefabEntry;
    public GameObject ListParent;

    [HideInInspector]
    public bool Waiting;

    DebugGameEvent m_event;
    bool m_isFight;
    List<GameObject> m_entries = new List<GameObject>();

    public void Initialize(DebugGameEvent gameEvent)
    {
        m_event = gameEvent;
        Waiting = true;
        ClearEntries();
    }

    public void ClickFights()
    {
        m_isFight = true;
        m_event.SetIsFight(true);
    }

    public void ClickEvents()
    {
        m_isFight = false;
        m_event.SetIsFight(false);
    }

    public void InitialiseFight(List<FightDefinition> fights)
    {
        ClearEntries();

        foreach (FightDefinition fight in fights)
        {
            AddEntry(string.Join(" + ", fight.Enemies));
        }
    }

    public void InitializeEvent(List<SimpleGameEventInformation> events)
    {
        ClearEntries();

        for (int i = 0; i < events.Count; i++)
        {
            AddEntry(i + " " + events[i].Text);
        }
    }

    /// <summary>
    /// Starts the entry at the given index of the list shown.
    /// </summary>
    public void ClickEntry(int index)
    {
        if (m_isFight)
        {
            m_event.SetFight(index);
        }
        else
        {
            m_event.SetEvent(index);
        }

        Waiting = false;
    }

    public void ClickReturn()
    {
        m_event.Return();
        Waiting = false;
    }

    void AddEntry(string text)
    {
        GameObject entry = Instantiate(PrefabEntry);
        entry.transform.SetParent(ListParent.transform, false);
        Text label = entry.GetComponentInChildren<Text>();

        if (label != null)
        {
            label.text = text;
        }

        m_entries.Add(entry);
    }

    void ClearEntries()
    {
        foreach (GameObject entry in m_entries)
        {
            Destroy(entry);
        }

        m_entries.Clear();
    }
}
