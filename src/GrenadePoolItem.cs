/*
 * Pairs a grenade object with its type. The constructor adds light-probe use, a sphere collider,
 * and a kinematic, gravity-using rigidbody with continuous collision detection. The object's
 * active flag is the in-use marker: an item is free only while it is inactive and of the requested
 * type. NotInPool marks extra items that are destroyed on release.
 */
using System;
using UnityEngine;

public class GrenadePoolItem
{
    public GrenadesPool.GrenadeType Type { get; private set; }
    public GameObject               GrenadeObject { get; private set; }

    public bool NotInPool;

    public GrenadePoolItem(GrenadesPool.GrenadeType grenadeType, GameObject grenadeObject)
    {
        Type = grenadeType;
        GrenadeObject = grenadeObject;

        Utils.UseLightProbes(grenadeObject);

        InitCollider();
        InitRigidBody();
    }

    public void SetVisible(bool visible)
    {
        GrenadeObject.active = visible;
    }

    public bool IsAvailable(GrenadesPool.GrenadeType grenadeType)
    {
        return grenadeType == Type && !GrenadeObject.active;
    }

    private void InitCollider()
    {
        GrenadeObject.AddComponent<SphereCollider>();
    }

    private void InitRigidBody()
    {
        var rigidBody = GrenadeObject.AddComponent<Rigidbody>();
        rigidBody.collisionDetectionMode = CollisionDetectionMode.Continuous;
        rigidBody.isKinematic = true;
        rigidBody.useGravity = true;
        rigidBody.mass = 1.0f;
        rigidBody.angularDrag = 0;
    }
}
