using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named sequence run by the SequentialManager: the routine and the routines it yields, stepped
/// as one. While Paused it stays where it is, whatever depth it has reached; Stop ends it.
/// </summary>
public class SequentialRoot
{
    public string Name;
    public bool Paused;

    readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
    bool m_stopped;
    bool m_done;

    public SequentialRoot(string name, IEnumerator routine)
    {
        Name = name;
        m_stack.Push(routine);
    }

    public bool IsDone
    {
        get { return m_done; }
    }

    public void Stop()
    {
        m_stopped = true;
    }

    /// <summary>
    /// Nested routines are stepped here so a pause holds them too; what is left to wait on (time,
    /// frames, coroutines) is handed to the engine.
    /// </summary>
    public IEnumerator Run()
    {
        while (!m_stopped && m_stack.Count > 0)
        {
            if (Paused)
            {
                yield return null;
                continue;
            }

            IEnumerator top = m_stack.Peek();

            if (!top.MoveNext())
            {
                m_stack.Pop();
                continue;
            }

            object current = top.Current;

            if (current is IEnumerator nested && !(current is CustomYieldInstruction))
            {
                m_stack.Push(nested);
                continue;
            }

            yield return current;
        }

        m_done = true;
    }
}
