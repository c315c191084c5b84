using UnityEngine;

public class HitParams
{
    public enum Type
    {
        Explosion,
        Knifes
    }

    /// <summary>
    /// A field, so callers can adjust its components in place.
    /// </summary>
    public Vector3 DamageSourcePoint;

    public Ray HitRay { get; set; }
    public HitTargetHuman.HitZone HitZone { get; set; }
    public Type HitType { get; set; }
    public float Damage { get; set; }
    public float Force { get; set; }
    /// <summary>
    /// The grenade class that caused an explosion hit (the nested Type hides System.Type here).
    /// </summary>
    public System.Type GrenadeType { get; set; }
}
