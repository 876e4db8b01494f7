using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the game's long sequences (the current location's event, each enemy's AI) by name. Playing
/// a name again stops the sequence that had it.
/// </summary>
public class SequentialManager : MonoBehaviour
{
    public static SequentialManager Instance;

    readonly Dictionary<string, SequentialRoot> m_roots = new Dictionary<string, SequentialRoot>();

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public SequentialRoot PlaySequence(string name, IEnumerator routine)
    {
        StopSequence(name);
        SequentialRoot root = new SequentialRoot(name, routine);
        m_roots[name] = root;
        StartCoroutine(root.Run());
        return root;
    }

    public void StopSequence(string name)
    {
        SequentialRoot root;

        if (m_roots.TryGetValue(name, out root))
        {
            root.Stop();
            m_roots.Remove(name);
        }
    }

    public void StopAll()
    {
        foreach (SequentialRoot root in m_roots.Values)
        {
            root.Stop();
        }

        m_roots.Clear();
    }
}
