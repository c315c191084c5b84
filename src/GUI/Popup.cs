using System;
using UnityEngine;

/// <summary>
/// A dialog with a title, a text, an OK and a close button (children made when absent). Closing
/// hides it, or destroys it with CloseType.DESTROY; OnClosed runs once it has closed (for a
/// destroyed popup from OnDestroy, at the end of the frame).
/// </summary>
public class Popup : MonoBehaviour
{
    public enum CloseType
    {
        HIDE,
        DESTROY
    }

    public Action OnOKButtonPressed;

    public event Action OnClosed;

    public event Action OnCloseButtonPressed;

    private CloseType _closeBehaviour = CloseType.HIDE;
    private bool _closing;

    public CloseType CloseBehaviour
    {
        set { _closeBehaviour = value; }
    }

    public UIButton OKButton
    {
        get
        {
            Transform button = transform.FindChild("OKButton");
            return button != null ? button.GetComponent<UIButton>() : null;
        }
    }

    protected virtual void Awake()
    {
        MakeText(transform, "Title");
        MakeText(transform, "Text");
        MakeButton(transform, "OKButton", "OK", OnOKTapped);
        MakeButton(transform, "CloseButton", "X", OnCloseTapped);
    }

    public void Show()
    {
        gameObject.SetActiveRecursively(true);
    }

    public void Hide()
    {
        gameObject.SetActiveRecursively(false);
    }

    public void SetTitle(string title)
    {
        MakeText(transform, "Title").Text = title;
    }

    public void SetCustomText(string text)
    {
        MakeText(transform, "Text").Text = text;
    }

    public void RemoveCloseButton()
    {
        RemoveChild("CloseButton");
    }

    public virtual void Close()
    {
        if (_closeBehaviour == CloseType.DESTROY)
        {
            _closing = true;
            Destroy(gameObject);
        }
        else
        {
            Hide();
            RaiseClosed();
        }
    }

    protected void OnCloseTapped()
    {
        if (OnCloseButtonPressed != null)
        {
            OnCloseButtonPressed();
        }
        Close();
    }

    private void OnOKTapped()
    {
        if (OnOKButtonPressed != null)
        {
            OnOKButtonPressed();
        }
        Close();
    }

    private void OnDestroy()
    {
        if (_closing)
        {
            RaiseClosed();
        }
    }

    private void RaiseClosed()
    {
        if (OnClosed != null)
        {
            OnClosed();
        }
    }

    protected void RemoveChild(string name)
    {
        Transform child = transform.FindChild(name);
        if (child != null)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>The SpriteText of the object named name under root, made as a child when absent.</summary>
    internal static SpriteText MakeText(Transform root, string name)
    {
        SpriteText text = Utils.FindComponent<SpriteText>(root, name);
        return text != null ? text : NewChild(root, name).AddComponent<SpriteText>();
    }

    /// <summary>
    /// The button named name under root (UIButton and CompositeButton, made as a child when absent),
    /// with onTap hooked and, when given, its caption set.
    /// </summary>
    internal static UIButton MakeButton(Transform root, string name, string caption, Action onTap)
    {
        UIButton button = Utils.FindComponent<UIButton>(root, name);
        if (button == null)
        {
            button = NewChild(root, name).AddComponent<UIButton>();
        }
        CompositeButton composite = button.GetComponent<CompositeButton>();
        if (composite == null)
        {
            composite = button.gameObject.AddComponent<CompositeButton>();
        }
        if (caption != null)
        {
            composite.SetCaptionText(caption);
        }
        GUIUtils.HookButton(button, onTap);
        return button;
    }

    private static GameObject NewChild(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        return go;
    }
}
