using System;
using UnityEngine;
using Zenmetor.Localization;

/// <summary>
/// The club level-up window: an "OkButton", a "NextButton" (made when absent) and a content
/// placed under "ContentOffset" (or the window itself).
/// </summary>
public class FKCLevelUpWindow : MonoBehaviour
{
    private UIButton _okButton;
    private UIButton _nextButton;

    private void Awake()
    {
        _okButton = Popup.MakeButton(transform, "OkButton", Strings.GetString("OK"), null);
        _nextButton = Popup.MakeButton(transform, "NextButton", Strings.GetString("NEXT"), null);
    }

    public void SetNextButtonVisible(bool visible)
    {
        if (visible)
        {
            GUIUtils.MakeVisible(_nextButton);
        }
        else
        {
            GUIUtils.MakeInvisible(_nextButton);
        }
    }

    public void AddOkButtonAction(Action action)
    {
        GUIUtils.HookButton(_okButton, action);
    }

    public void SetContent(GameObject content)
    {
        Transform offset = Utils.FindTransform(transform, "ContentOffset");
        content.transform.parent = offset != null ? offset : transform;
        content.transform.localPosition = Vector3.zero;
    }
}
