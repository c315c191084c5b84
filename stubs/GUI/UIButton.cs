// Stand-in for the in-engine GUI toolkit's button: it runs what is hooked on it when pressed.
using System;
using UnityEngine;

public class UIButton : Component
{
    /// <summary>What a tap runs; the game hooks it through GUIUtils.HookButton.</summary>
    public Action tapDelegate;

    /// <summary>Stand-in only: a tap on the button, as the device's touch input gives it.</summary>
    public void Press()
    {
        if (tapDelegate != null)
        {
            tapDelegate();
        }
    }
}
