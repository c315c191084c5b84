using System;
using UnityEngine;

/// <summary>
/// The game's popup window (built by PopupsManager). Close destroys it at the end of the frame and
/// its close delegates run from OnDestroy, after it has closed. A deferred closing waits until
/// canClose says so; a deferred opening keeps the window off screen (to the right and behind the
/// others) until canOpen says so. The topmost window is the one with the lowest z.
/// </summary>
public class PopupWindow : Popup
{
    public enum MoveingType
    {
        RightToLeft
    }

    private const float OFF_SCREEN = 1000f;

    private Func<bool> _canClose;
    private Func<bool> _canOpen;
    private bool _awaitsToClose;
    private Vector3 _openPosition;

    protected override void Awake()
    {
        CloseBehaviour = CloseType.DESTROY;
        MakeText(transform, "Title");
        MakeText(transform, "Text");
        MakeText(transform, "Currency");
        MakeButton(transform, "CloseButton", "X", OnCloseTapped);
    }

    private void Start()
    {
        Transform currency = transform.FindChild("Currency");
        if (currency != null && Singleton.Created)
        {
            currency.GetComponent<SpriteText>().Text = Utils.SplitWithCommas(Singleton.Player.SoftCurrency) + " / " + Utils.SplitWithCommas(Singleton.Player.HardCurrency);
        }
    }

    private void Update()
    {
        if (_canOpen != null && _canOpen())
        {
            _canOpen = null;
            transform.position = _openPosition;
        }
        if (_awaitsToClose && _canClose())
        {
            _awaitsToClose = false;
            _canClose = null;
            base.Close();
        }
    }

    public override void Close()
    {
        if (_canClose != null && !_canClose())
        {
            _awaitsToClose = true;
            return;
        }
        base.Close();
    }

    public void AddOnCloseDelegate(Action onClose)
    {
        OnClosed += onClose;
    }

    public void AddOnClosePressedDelegate(Action onClosePressed)
    {
        OnCloseButtonPressed += onClosePressed;
    }

    public void RemoveCurrency()
    {
        RemoveChild("Currency");
    }

    public void SetDefferedClosing(Func<bool> canClose)
    {
        _canClose = canClose;
    }

    /// <summary>RightToLeft: the window waits off to the right and moves in when it opens.</summary>
    public void SetDefferedOpening(Func<bool> canOpen, MoveingType moving)
    {
        _canOpen = canOpen;
        _openPosition = transform.position;
        transform.position = _openPosition + new Vector3(OFF_SCREEN, 0f, OFF_SCREEN);
    }

    public bool IsAwaitsToClose()
    {
        return _awaitsToClose;
    }

    /// <summary>Swaps the two windows' display order (their z).</summary>
    public static void ExchagnePopups(PopupWindow a, PopupWindow b)
    {
        Vector3 positionA = a.transform.position;
        Vector3 positionB = b.transform.position;
        float z = positionA.z;
        positionA.z = positionB.z;
        positionB.z = z;
        a.transform.position = positionA;
        b.transform.position = positionB;
    }
}
