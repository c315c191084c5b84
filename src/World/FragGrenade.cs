using UnityEngine;

/// <summary>
/// The player's fragmentation grenade: its blast deals its type's damage within its radius.
/// </summary>
public class FragGrenade : HandGrenade
{
    private readonly GrenadeType _type;

    public FragGrenade(GrenadeType type)
    {
        _type = type;
    }

    public override GrenadePoolItem LoadGrenade()
    {
        return World.Grenades.GetGrenade(GrenadesPool.GrenadeType.Fragmentation);
    }

    public override AudioClip LoadBlowUpSound()
    {
        return Zenmetor.AssetBundles.AssetBundles.Load("Assets/Sounds/Weapons/FragGrenadeExplosion.wav") as AudioClip;
    }

    public override void OnBlowUp()
    {
        AffectUnitsInSphere(_type.Radius, _type.Damage);
    }
}
