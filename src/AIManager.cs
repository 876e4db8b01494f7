/*
 * Keeps one shared, lazily created record of which of three lanes are free, letting callers lock,
 * test, release or reset lanes by index.
 */
using UnityEngine;

public class AIManager
{
    static AIManager s_instance;

    bool[] m_isCellFree;
    public AIManager()
    {
        m_isCellFree = new bool[3]; //number of lanes

        for (int i = 0; i < m_isCellFree.Length; i++)
            m_isCellFree[i] = true;
    }

    public static AIManager Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new AIManager();

            return s_instance;
        }
    }

    public void Clean()
    {
        for (int i = 0; i < m_isCellFree.Length; i++)
            m_isCellFree[i] = true;
    }

    /// <summary>
    /// Valid indices are 0 to 2; any other throws IndexOutOfRangeException, as in IsCellFree and
    /// UnLockCell.
    /// </summary>
    public void LockCell(int index)
    {
        m_isCellFree[index] = false;
    }

    public bool IsCellFree(int index)
    {
        return m_isCellFree[index];
    }

    internal void UnLockCell(int index)
    {
        m_isCellFree[index] = true;
    }
}
