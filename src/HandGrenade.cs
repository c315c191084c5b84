/*
 * A grenade with a fuse. Each Throw overload sets the countdown to GetExplosionDelay and starts
 * flight. OnUpdate subtracts frame time each frame and calls Blow once the countdown reaches zero
 * or below.
 */
using UnityEngine;

public abstract class HandGrenade : Grenade
{
    /// <summary>
    /// The local-space velocity (0, 3.75, 10) is turned into world space by the thrower's rotation
    /// in Throw(Transform).
    /// </summary>
    private static Vector3 ThrowVelocity = 12.5f * new Vector3(0, 0.3f, 0.8f);
    private float _timeToExplosionLeft;

    public virtual float GetExplosionDelay()
    {
        return Singleton.CommonConfig.PlayerGrenadeDelay;
    }

    protected HandGrenade()
    {
    }

    public void BindTo(Transform parent)
    {
        // Uses the transform set by Load, so Load must come first.
        transform.parent = parent;

        transform.localPosition = new Vector3(0.05f, 0.05f, 0.0f);
        transform.localRotation = Quaternion.identity;
    }

    public void Throw(Vector3 from, Vector3 to)
    {
        _timeToExplosionLeft = GetExplosionDelay();
        // The offset itself is the velocity, so speed equals distance: points 10 units apart give
        // 10 units per second.
        StartFlying(to - from);
    }

    public void Throw(Transform from, Vector3 to)
    {
        _timeToExplosionLeft = GetExplosionDelay();
        Vector3 velocity = to - from.position;
        StartFlying(velocity);
    }

    public void Throw(Transform from)
    {
        _timeToExplosionLeft = GetExplosionDelay();
        Vector3 velocity = from.TransformDirection(ThrowVelocity);
        StartFlying(velocity);
    }

    public void ThrowWithVelocity(Vector3 velocity)
    {
        _timeToExplosionLeft = GetExplosionDelay();
        StartFlying(velocity);
    }

    protected override void OnUpdate()
    {
        _timeToExplosionLeft -= Time.deltaTime;
        if (_timeToExplosionLeft <= 0)
        {
            Blow();
        }
    }
}
