using UnityEngine;

/// <summary>
/// One logger per derived type; each line is written to the Debug log as "[name] message".
/// </summary>
public class LoggerSingleton<T> where T : LoggerSingleton<T>, new()
{
    private static T _instance;

    private string _name = typeof(T).Name;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }

    protected void SetLoggerName(string name)
    {
        _name = name;
    }

    public void Log(string message)
    {
        Debug.Log("[" + _name + "] " + message);
    }
}
