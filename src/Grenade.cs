/*
 * Base for grenades backed by pooled scene objects. Load fetches a pool item and a sound from the
 * subclass and holds the object kinematic. StartFlying then hands the object to physics and
 * attaches a GrenadeBehaviour, which forwards frame updates, collisions and a timed destroy to
 * this object's hooks. Blow runs once: it hides the object, triggers the explosion, sound and
 * subclass reaction, then Destroy returns the item to the pool and clears every reference, ending
 * this instance's use.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Grenade
{
    private Rigidbody      _rigidBody;

    private AudioClip      _blowUpSound;

    private GrenadePoolItem _grenade;
    private GameObject      _grenadeObject;
    private bool            _blowUpOccured;

    private const float EXPLOSION_FORCE = 50000;

    /// <summary>
    /// Set by Load and cleared by Destroy, so it is null outside that span.
    /// </summary>
    public Transform transform { get; private set; }

    public abstract GrenadePoolItem LoadGrenade();
    public abstract AudioClip LoadBlowUpSound();
    public abstract void OnBlowUp();

    protected Grenade()
    {
    }

    protected virtual void OnCollision() {}
    protected virtual void OnUpdate() {}

    public void Load()
    {
        _grenade = LoadGrenade();
        _blowUpSound = LoadBlowUpSound();

        _grenadeObject = _grenade.GrenadeObject;
        _rigidBody = _grenadeObject.rigidbody;
        // Stays kinematic until StartFlying, so a held or bound grenade ignores gravity and
        // forces.
        _rigidBody.isKinematic = true;
        transform = _grenadeObject.transform;


        // Destroy removes this subscription, which keeps one subscription per Load.
        Singleton.Instance.test += Show;
    }

    public void Hide()
    {
        _grenadeObject.SetActiveRecursively(false);
    }

    public void Show()
    {
        _grenadeObject.SetActiveRecursively(true);
    }

    protected void StartFlying(Vector3 velocity)
    {
        StartFlying(velocity, false);
    }

    protected void StartFlying(Vector3 velocity, bool randomizeRotation)
    {
        _rigidBody.isKinematic = false;
        _rigidBody.velocity = velocity;
        if (randomizeRotation)
        {
            // 2π radians per second is one turn per second about a random axis.
            _rigidBody.angularVelocity = 2.0f * Mathf.PI * Random.onUnitSphere;
        }

        // Detaching lets the flight run in world space instead of following the previous parent.
        transform.parent = null;

        var behaviour = _grenadeObject.AddComponent<GrenadeBehaviour>();
        behaviour.OnUpdate = OnUpdate;
        behaviour.OnCollision = OnCollision;
        behaviour.OnDestroy = Destroy;
    }

    protected void SetupAutoDestroyAfterTime(float destructionTime)
    {
        // Valid only after StartFlying, which adds the GrenadeBehaviour looked up here.
        _grenadeObject.GetComponent<GrenadeBehaviour>().SetupAutoDestroyAfterTime(destructionTime);
    }

    protected void Blow()
    {
        // Later calls return at once, so the explosion, sound, OnBlowUp and Destroy each happen
        // only once.
        if (_blowUpOccured) return;
        _blowUpOccured = true;

        Hide();

        CreateExplosion(transform.position);

        if (_blowUpSound != null)
        {
			Singleton.Sound.Play(_blowUpSound);
        }
        
        World.PeaceTime = false;

        OnBlowUp();
        Destroy();
    }

    protected virtual void CreateExplosion(Vector3 position)
    {
        World.Explosions.Explode(position, Camera.main.transform.position);
    }

    protected List<Unit> GetUnitsInSphere(float radius)
    {
        // A set is used because several colliders of one unit can map to the same Base. Only
        // targets that are Units are returned.
        var targets = new HashSet<IHitTarget>();
        var colliders = Physics.OverlapSphere(transform.position, radius);
        foreach (var coll in colliders)
        {
			HitTarget ht = coll.GetComponent<HitTarget>();
            if (ht != null)
            {
                targets.Add(ht.Base);
            }
        }

        var units = new List<Unit>();
        foreach (var hitTarget in targets)
        {
            var unit = hitTarget as Unit;
            if (unit != null)
            {
                units.Add(unit);
            }
        }

        return units;
    }

    protected bool AffectUnitsInSphere(float radius, float damage)
    {
        var hitParams = new HitParams();
        hitParams.HitZone = HitTargetHuman.HitZone.Regular;
        hitParams.HitType = HitParams.Type.Explosion;
        hitParams.Damage = damage;
        hitParams.DamageSourcePoint = transform.position;
        hitParams.Force = EXPLOSION_FORCE;
        // GetType gives the concrete subclass, not Grenade.
        hitParams.GrenadeType = GetType();

        var units = GetUnitsInSphere(radius);
        foreach (var unit in units)
        {
            unit.OnBlow(hitParams);
        }

        return units.Count > 0;
    }

    void Destroy()
    {
        Singleton.Instance.test -= Show;
        World.Grenades.Release(_grenade);

        // Removing the behaviour stops further update, collision and timed-destroy callbacks on
        // the reused object.
        Object.Destroy(_grenadeObject.GetComponent<GrenadeBehaviour>());

        _grenade = null;

        _rigidBody = null;

        _blowUpSound = null;
        _grenadeObject = null;

        transform = null;
    }
}
