/*
 * Counts down by explicit time steps. Start sets the duration, Update adds elapsed time while
 * running, and reaching the duration calls Stop, which resets the state and then invokes
 * OnTimerFinished.
 */
using System;
using UnityEngine;

public class ManualTimer
{
    private float _timeSec;
    private float _timeSecTotal;

    private bool _isRunning;

    public float CurrentTime { get { return _timeSec; } }
    public float TotalTime { get { return _timeSecTotal; } }
    public float RemainTime { get { return _timeSecTotal - _timeSec; } }

    public Action OnTimerFinished { private get; set; }
    
    public void Start(float timeSec)
    {
        _isRunning = true;
        _timeSecTotal = timeSec;
        _timeSec = 0;
    }

    public void Update(float deltaTimeSec)
    {
        if (!_isRunning)
            return;

        _timeSec += deltaTimeSec;

        if (_timeSec >= _timeSecTotal)
            Stop();
    }

    public void Stop()
    {
        // Resetting before the callback means a handler that calls Start again is not undone
        // afterwards.
        Reset();

        if (null != OnTimerFinished)
            OnTimerFinished();
    }

    public void Reset()
    {
        _timeSec = 0;
        _timeSecTotal = 0;
        _isRunning = false;
    }

    public float GetProgress()
    {
        return _timeSec / _timeSecTotal;
    }
}
