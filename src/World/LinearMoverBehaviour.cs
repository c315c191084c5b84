using UnityEngine;

/// <summary>
/// Moves its object straight to Dest at Speed units per second, then calls OnFinishMoving once.
/// </summary>
public class LinearMoverBehaviour : MonoBehaviour
{
    public float Speed { get; set; }
    public Vector3 Dest { get; set; }
    public System.Action OnFinishMoving { get; set; }

    private void Update()
    {
        Vector3 toDest = Dest - transform.position;
        float step = Speed * Time.deltaTime;
        if (toDest.magnitude > step)
        {
            transform.position = transform.position + toDest.normalized * step;
            return;
        }

        transform.position = Dest;
        enabled = false;
        if (OnFinishMoving != null)
        {
            OnFinishMoving();
        }
    }
}
