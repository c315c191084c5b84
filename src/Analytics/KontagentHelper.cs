using UnityEngine;

/// <summary>
/// Kontagent session state and the short form of its level events.
/// </summary>
public static class KontagentHelper
{
    private static bool _sessionStarted;

    /// <summary>
    /// A second start while a session is open does nothing, so the log line appears once for each
    /// change of state.
    /// </summary>
    public static void StartSession()
    {
        if (_sessionStarted)
        {
            return;
        }
        _sessionStarted = true;
        Debug.Log("Kontagent: session started");
    }

    public static void EndSession()
    {
        if (!_sessionStarted)
        {
            return;
        }
        _sessionStarted = false;
        Debug.Log("Kontagent: session ended");
    }

    public static void LogEvent(string name, string st1, string st2, int level)
    {
        // This fills the fourth argument and the value with null, so level events carry no
        // currency or amount.
        Zenmetor.Kontagent.Kontagent.LogEvent(name, st1, st2, null, level, null);
    }
}
