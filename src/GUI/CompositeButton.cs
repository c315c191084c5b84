using System;
using UnityEngine;

/// <summary>
/// The game's side of a button: its UIButton, a caption (a child "Caption" or its own SpriteText)
/// and a blinking highlight (a child "Blink"). Every press raises OnPressEvent.
/// </summary>
public class CompositeButton : MonoBehaviour
{
    private const float BLINK_PERIOD = 0.5f;

    public static event Action<CompositeButton> OnPressEvent;

    private UIButton _button;
    private SpriteText _caption;
    private bool _blinking;
    private float _blinkTime;

    private void Awake()
    {
        FillMembers();
    }

    private void Update()
    {
        if (!_blinking)
        {
            return;
        }
        _blinkTime += Time.deltaTime;
        if (_blinkTime >= BLINK_PERIOD)
        {
            _blinkTime -= BLINK_PERIOD;
            Transform highlight = transform.FindChild("Blink");
            if (highlight != null)
            {
                highlight.gameObject.SetActiveRecursively(!highlight.gameObject.active);
            }
        }
    }

    /// <summary>Finds the button and caption again (after the object was activated or rebuilt).</summary>
    public void FillMembers()
    {
        _button = GetComponent<UIButton>();
        Transform caption = transform.FindChild("Caption");
        _caption = caption != null ? caption.GetComponent<SpriteText>() : GetComponent<SpriteText>();
        if (_button != null)
        {
            _button.tapDelegate -= RaisePress;
            _button.tapDelegate += RaisePress;
        }
    }

    public void SetCaptionText(string text)
    {
        if (_caption == null)
        {
            GameObject caption = new GameObject("Caption");
            caption.transform.parent = transform;
            caption.transform.localPosition = Vector3.zero;
            _caption = caption.AddComponent<SpriteText>();
        }
        _caption.Text = text;
    }

    public void Blink(bool on)
    {
        _blinking = on;
        _blinkTime = 0f;
        Transform highlight = transform.FindChild("Blink");
        if (highlight != null)
        {
            highlight.gameObject.SetActiveRecursively(on);
        }
    }

    private void RaisePress()
    {
        if (OnPressEvent != null)
        {
            OnPressEvent(this);
        }
    }
}
