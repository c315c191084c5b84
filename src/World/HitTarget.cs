using UnityEngine;

/// <summary>
/// Marks a collider as hittable. Base is the first IHitTarget on this object or its parents.
/// </summary>
public class HitTarget : MonoBehaviour
{
    public IHitTarget Base
    {
        get
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                IHitTarget target = t.GetComponent<IHitTarget>();
                if (target != null)
                {
                    return target;
                }
            }
            return null;
        }
    }
}
