/// <summary>
/// Something that can be hit; HitTarget colliders point to it through Base.
/// </summary>
public interface IHitTarget
{
}
