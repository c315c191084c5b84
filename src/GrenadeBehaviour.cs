/*
 * Forwards a grenade object's frame updates, collisions and an optional delayed destroy to
 * delegates set by its owner. A delegate left null is skipped. For the first three fixed updates
 * after Start the rigidbody ignores collisions, so OnCollision cannot fire in that window.
 */
using System;
using System.Collections;
using UnityEngine;

public class GrenadeBehaviour : MonoBehaviour 
{
    private const int ENABLE_COLLIDER_AFTER_FIXED_UPDATES_COUNT = 3;

    public Action OnCollision;
    public Action OnUpdate;
    public Action OnDestroy;

    private Rigidbody _rigid;

    private void Awake()
    {
        _rigid = rigidbody;
    }

    private void Start()
    {
		StartCoroutine(EnableCollisionAfterSomeFixedUpdates(ENABLE_COLLIDER_AFTER_FIXED_UPDATES_COUNT));

    }

    private void Update()
    {
        if (OnUpdate != null)
        {
            OnUpdate();
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (OnCollision != null)
        {
            OnCollision();
        }
    }

    public void SetupAutoDestroyAfterTime(float destructionTime)
    {
        StartCoroutine(DestroyAfterTime(destructionTime));
    }

    private IEnumerator EnableCollisionAfterSomeFixedUpdates(int updatesCount)
    {
        _rigid.detectCollisions = false;
        for (int i = 0; i < updatesCount; i++)
            yield return new WaitForFixedUpdate();
        _rigid.detectCollisions = true;
    }

    /// <summary>
    /// Only invokes OnDestroy; removing this component or its object is left to that handler.
    /// </summary>
    private IEnumerator DestroyAfterTime(float destructionTime)
    {
        yield return new WaitForSeconds(destructionTime);
        if (OnDestroy != null)
        {
            OnDestroy();
        }
    }
}
