using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches the menu screens: hides the one shown, shows the one asked for (found in the scene by
/// type, inactive ones included) and keeps the way back for GoBack. A screen gets OnShow when it is
/// switched to, the first one too (SwitchScreen to the screen already active in the scene).
/// </summary>
public class ScreensManager
{
    private static ScreensManager _instance;

    private readonly List<ScreenBase> _history = new List<ScreenBase>();
    private readonly List<ScreenBase> _known = new List<ScreenBase>();
    private ScreenBase _current;

    public static ScreensManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ScreensManager();
            }
            return _instance;
        }
    }

    /// <summary>Null when the scene has no such screen.</summary>
    public T FindScreen<T>() where T : ScreenBase
    {
        foreach (ScreenBase screen in _known)
        {
            if (screen != null && screen is T)
            {
                return (T)screen;
            }
        }
        foreach (Transform t in (Transform[])UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
        {
            if (t.parent == null)
            {
                T[] found = t.gameObject.GetComponentsInChildren<T>(true);
                if (found.Length > 0)
                {
                    return found[0];
                }
            }
        }
        return null;
    }

    public void SwitchScreen<T>(Action<T> onSwitched) where T : ScreenBase
    {
        T screen = FindScreen<T>();
        if (screen == null)
        {
            Debug.LogError("ScreensManager: no screen " + typeof(T).Name);
            return;
        }
        ScreenBase current = Current;
        if (_current != screen || !screen.gameObject.active)
        {
            if (current != null && current != screen)
            {
                Hide(current);
                _history.Add(current);
            }
            Show(screen);
        }
        if (onSwitched != null)
        {
            onSwitched(screen);
        }
    }

    /// <summary>Back to the screen shown before the current one.</summary>
    public void GoBack()
    {
        while (_history.Count > 0)
        {
            ScreenBase previous = _history[_history.Count - 1];
            _history.RemoveAt(_history.Count - 1);
            if (previous != null)
            {
                ScreenBase current = Current;
                if (current != null && current != previous)
                {
                    Hide(current);
                }
                Show(previous);
                return;
            }
        }
    }

    /// <summary>The screen shown last, or else the active screen in the scene.</summary>
    private ScreenBase Current
    {
        get
        {
            if (_current != null && _current.gameObject.active)
            {
                return _current;
            }
            return (ScreenBase)UnityEngine.Object.FindObjectOfType(typeof(ScreenBase));
        }
    }

    private void Show(ScreenBase screen)
    {
        Remember(screen);
        _current = screen;
        screen.ShowScreen();
    }

    private void Hide(ScreenBase screen)
    {
        Remember(screen);
        screen.HideScreen();
    }

    private void Remember(ScreenBase screen)
    {
        _known.RemoveAll(s => s == null);
        if (!_known.Contains(screen))
        {
            _known.Add(screen);
        }
    }
}
