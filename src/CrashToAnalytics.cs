using UnityEngine;

/// <summary>
/// Reports each exception that reaches the log to analytics.
/// </summary>
public class CrashToAnalytics
{
    public void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            AnalyticsTool.Crash(condition, stackTrace);
        }
    }
}
