/*
 * Two classes produce slow random drift: NoisePosition wanders inside a sphere of the given
 * radius, and NoiseRotation wanders within per-axis angle limits. The caller passes elapsed time
 * to Update each step and reads Value. When the timer reaches the period, the current value
 * becomes the new source, a fresh random target is drawn, the timer restarts, and the value is
 * then eased from source to target.
 */
using System;
using UnityEngine;

public class NoisePosition
{
    private readonly float radius;
    private Vector3 source;
    private Vector3 target;
    private Vector3 current;
    private readonly float period;
    private float t;

    public NoisePosition(float radius, float period)
    {
        this.radius = radius;
        this.period = period;
        // With all three at zero, Value stays at zero for the whole first period, and motion
        // starts only once the first target is drawn.
        this.source = this.target = this.current = Vector3.zero;
    }

    public Vector3 Value { get { return current; } }

    public void Update(float dt)
    {
        t += dt;
        // Time past the period is dropped, because the timer restarts at zero rather than at the
        // overshoot.
        if (t >= period)
        {
            RandomTranslate();
        }
        UpdatePosition(dt);
    }

    private void UpdatePosition(float dt)
    {
        float r = t / period;
        // SmoothStep eases both ends. With a period of 2 and t of 0.5, r is 0.25 and becomes
        // 0.15625, while a t of 1 gives 0.5.
        r = Mathf.SmoothStep(0f, 1f, r);
        this.current = Vector3.Lerp(this.source, this.target, r);
    }

    private void RandomTranslate()
    {
        this.source = this.current;
        this.target = this.GetRandomPosition();
        this.t = 0f;    // Reset timer.
    }

    private Vector3 GetRandomPosition()
    {
        var randomPosition = radius * UnityEngine.Random.insideUnitSphere;
        return randomPosition;
    }
}

public class NoiseRotation
{
    private readonly float ax;
    private readonly float ay;
    private readonly float az;
    private Quaternion source;
    private Quaternion target;
    private Quaternion current;
    private readonly float period;
    private float t;

    public NoiseRotation(float ax, float ay, float az, float period)
    {
        // Limits are given and kept in degrees, as Quaternion.Euler expects.
        this.ax = ax;
        this.ay = ay;
        this.az = az;
        this.period = period;
        this.source = this.target = this.current = Quaternion.identity;
    }

    public Quaternion Value { get { return current; } }

    public void Update(float dt)
    {
        t += dt;
        if (t >= period)
        {
            RandomRotate();
        }
        UpdateRotation(dt);
    }

    private void UpdateRotation(float dt)
    {
        float r = t / period;
        r = Mathf.SmoothStep(0f, 1f, r);
        this.current = Quaternion.Slerp(this.source, this.target, r);
    }

    private void RandomRotate()
    {
        this.source = this.current;
        this.target = this.GetRandomQuaternion();
        this.t = 0f;    // Reset timer.
    }

    private Quaternion GetRandomQuaternion()
    {
        var x = GetRandomAngle(ax);
        var y = GetRandomAngle(ay);
        var z = GetRandomAngle(az);
        var randomRotation = Quaternion.Euler(x, y, z);
        return randomRotation;
    }

    private float GetRandomAngle(float maxAngle)
    {
        // With float arguments, Range draws from -maxAngle to maxAngle, so each Euler angle stays
        // within its own limit.
        return UnityEngine.Random.Range(-maxAngle, maxAngle);
    }
}
