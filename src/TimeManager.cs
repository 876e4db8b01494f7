using System.Collections;
using UnityEngine;

/// <summary>
/// Hit stops: freezes game time for a moment of real time on heavy impacts. A new stop while one
/// runs extends it to the later end.
/// </summary>
public class TimeManager : MonoBehaviour
{
    public static TimeManager Instance;

    float m_stopEnd;
    bool m_stopped;
    float m_timeScaleBeforeStop = 1f;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            if (m_stopped)
            {
                Time.timeScale = m_timeScaleBeforeStop;
            }
            Instance = null;
        }
    }

    public void StopTime(float duration)
    {
        m_stopEnd = Mathf.Max(m_stopEnd, Time.realtimeSinceStartup + duration);

        if (!m_stopped)
        {
            StartCoroutine(StopTimeEnumerator());
        }
    }

    IEnumerator StopTimeEnumerator()
    {
        m_stopped = true;
        m_timeScaleBeforeStop = Time.timeScale;
        Time.timeScale = 0f;

        while (Time.realtimeSinceStartup < m_stopEnd)
        {
            yield return null;
        }

        Time.timeScale = m_timeScaleBeforeStop;
        m_stopped = false;
    }
}
