using UnityEngine;

/// <summary>
/// The player's flashbang: its blast reaches units within its type's radius with its type's damage.
/// </summary>
public class FlashbangGrenade : HandGrenade
{
    private readonly GrenadeType _type;

    public FlashbangGrenade(GrenadeType type)
    {
        _type = type;
    }

    public override GrenadePoolItem LoadGrenade()
    {
        return World.Grenades.GetGrenade(GrenadesPool.GrenadeType.Flashbang);
    }

    public override AudioClip LoadBlowUpSound()
    {
        return Zenmetor.AssetBundles.AssetBundles.Load("Assets/Sounds/Weapons/FlashbangExplosion.wav") as AudioClip;
    }

    public override void OnBlowUp()
    {
        AffectUnitsInSphere(_type.Radius, _type.Damage);
    }
}
