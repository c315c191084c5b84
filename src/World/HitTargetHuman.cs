/// <summary>
/// Hit collider on a human body part.
/// </summary>
public class HitTargetHuman : HitTarget
{
    public enum HitZone
    {
        Regular
    }
}
