using System;
using UnityEngine;
using Zenmetor.Localization;

/// <summary>
/// Builds popup windows in code: a "PopupWindow" object with a PopupWindow, placed in front of
/// (lower z than) every open window, the content parented under it keeping its name.
/// </summary>
public static class PopupsManager
{
    private const float Z_STEP = 10f;

    public static PopupWindow CreatePopupWindow(string title, GameObject content, bool hasCloseButton = true)
    {
        PopupWindow window = Create(title, hasCloseButton);
        AddContent(window, content);
        return window;
    }

    public static PopupWindow CreateOKPopupWindow(string title, string text, Action onOk, bool hasCloseButton)
    {
        PopupWindow window = CreateOKPopupWindow(title, (GameObject)null, onOk, hasCloseButton);
        window.SetCustomText(text);
        return window;
    }

    /// <summary>The "OKButton" runs onOk, then closes the window.</summary>
    public static PopupWindow CreateOKPopupWindow(string title, GameObject content, Action onOk = null, bool hasCloseButton = false)
    {
        PopupWindow window = Create(title, hasCloseButton);
        Popup.MakeButton(window.transform, "OKButton", Strings.GetString("OK"), () =>
        {
            if (onOk != null)
            {
                onOk();
            }
            window.Close();
        });
        AddContent(window, content);
        return window;
    }

    /// <summary>Tells the player's new level; the level-up is then no longer pending.</summary>
    public static PopupWindow ShowLevelUpPopup()
    {
        Player player = Singleton.Player;
        PopupWindow window = CreateOKPopupWindow(Strings.GetString("LEVEL UP!"), Strings.GetStringFormat("YOU HAVE REACHED LEVEL {0}", player.Level), null, false);
        player.OldLevel = -1;
        return window;
    }

    /// <summary>The "StartButton" closes the window, then runs onStart.</summary>
    public static PopupWindow CreateSpecialPopupWindow(string title, Action onStart)
    {
        PopupWindow window = Create(title, true);
        window.SetCustomText(Strings.GetString("START THE SPECIAL EVENT?"));
        Popup.MakeButton(window.transform, "StartButton", Strings.GetString("START"), () =>
        {
            window.Close();
            onStart();
        });
        return window;
    }

    private static PopupWindow Create(string title, bool hasCloseButton)
    {
        float z = -Z_STEP;
        foreach (PopupWindow open in (PopupWindow[])UnityEngine.Object.FindObjectsOfType(typeof(PopupWindow)))
        {
            z = Mathf.Min(z, open.transform.position.z - Z_STEP);
        }
        GameObject go = new GameObject("PopupWindow");
        go.transform.position = new Vector3(0f, 0f, z);
        PopupWindow window = go.AddComponent<PopupWindow>();
        window.SetTitle(title);
        if (!hasCloseButton)
        {
            window.RemoveCloseButton();
        }
        return window;
    }

    private static void AddContent(PopupWindow window, GameObject content)
    {
        if (content != null)
        {
            content.transform.parent = window.transform;
            content.transform.localPosition = Vector3.zero;
        }
    }
}
