/*
 * On Start, turns its object into a trigger with a box collider and a kinematic, gravity-free
 * rigidbody. OnTriggerEnter then passes each entering collider to the callback set through the
 * write-only OnCollisionOccured, if one is set.
 */
using UnityEngine;

public class KnifeHandler : MonoBehaviour
{
    private OnCollisionOccuredDelegate _onCollisionOccured;

    public delegate void OnCollisionOccuredDelegate(Collider collider);

    public OnCollisionOccuredDelegate OnCollisionOccured
    {
        set { _onCollisionOccured = value; }
    }

    void Start()
    {
        var boxCollider = gameObject.AddComponent<BoxCollider>();
        boxCollider.isTrigger = true;
        boxCollider.center = new Vector3();
        gameObject.AddComponent<Rigidbody>();
        rigidbody.useGravity = false;
        rigidbody.isKinematic = true;
    }

    void OnTriggerEnter(Collider coll)
    {
        if (_onCollisionOccured != null)
        {
            _onCollisionOccured(coll);
        }
    }

    void Update()
    {
    }
}
