using UnityEngine;

/// <summary>
/// A group tab that is brought in (scale 1) or faded out (scale 0) over MoveTime seconds, after a
/// delay given as a fraction of MoveTime. Taps on the UIButton on its object run the click delegate.
/// </summary>
public class CK2StoreFrontGroupButton : StoreFrontGroupButton
{
    private const float MoveTime = 0.3f;

    private OnClickDelegate _onClick;
    private bool _bringIn = true;
    private float _position = 1f;
    private float _delay;
    private bool _moving;

    public float DelayNormalized
    {
        set
        {
            _delay = value * MoveTime;
        }
    }

    public override void SetOnClickDelegate(OnClickDelegate onClickDelegate)
    {
        if (_onClick == null)
        {
            GUIUtils.HookButton(GetComponent<UIButton>(), OnTap);
        }

        _onClick = onClickDelegate;
    }

    private void OnTap()
    {
        if (_onClick != null)
        {
            _onClick(this);
        }
    }

    public void BringIn()
    {
        _bringIn = true;
        _moving = true;
    }

    public void FadeOut()
    {
        _bringIn = false;
        _moving = true;
    }

    public void SetTarget(bool bringIn)
    {
        _bringIn = bringIn;
    }

    /// <summary>
    /// How far the button is toward its target: 0 = at the other end, 1 = there.
    /// </summary>
    public float GetMovementState()
    {
        return _bringIn ? _position : 1f - _position;
    }

    private void Update()
    {
        if (!_moving)
        {
            return;
        }

        if (_delay > 0f)
        {
            _delay -= Time.deltaTime;
            return;
        }

        float step = Time.deltaTime / MoveTime;
        _position = Mathf.Clamp01(_bringIn ? _position + step : _position - step);
        _moving = _position != (_bringIn ? 1f : 0f);
        transform.localScale = new Vector3(_position, _position, 1f);
    }
}
