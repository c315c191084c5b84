using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A menu screen switched by ScreensManager. Hiding keeps which of its objects were active, so
/// showing it again brings back exactly those; a screen never hidden is shown as it is (activated
/// whole when inactive).
/// </summary>
public abstract class ScreenBase : MonoBehaviour
{
    private List<GameObject> _activeWhenHidden;

    public abstract string Name { get; }

    /// <summary>Runs after the screen became visible; nothing by default.</summary>
    protected virtual void OnShow()
    {
    }

    /// <summary>Runs before the screen is hidden; nothing by default.</summary>
    protected virtual void OnHide()
    {
    }

    internal void ShowScreen()
    {
        if (_activeWhenHidden == null)
        {
            if (!gameObject.active)
            {
                gameObject.SetActiveRecursively(true);
            }
        }
        else
        {
            foreach (GameObject go in _activeWhenHidden)
            {
                if (go != null)
                {
                    go.active = true;
                }
            }
            _activeWhenHidden = null;
        }
        OnShow();
    }

    internal void HideScreen()
    {
        OnHide();
        _activeWhenHidden = new List<GameObject>();
        CollectActive(transform, _activeWhenHidden);
        gameObject.SetActiveRecursively(false);
    }

    private static void CollectActive(Transform t, List<GameObject> list)
    {
        if (t.gameObject.active)
        {
            list.Add(t.gameObject);
        }
        for (int i = 0; i < t.childCount; i++)
        {
            CollectActive(t.GetChild(i), list);
        }
    }
}
