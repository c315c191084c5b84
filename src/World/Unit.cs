using NAI;
using UnityEngine;

/// <summary>
/// An enemy unit. Damage lowers HP; at 0 it is neutralized and plays its death animation, during
/// which IsDuringNeutralization holds. Its navi and body advance each frame unless the world is
/// paused; completed animations go to its mind. Without a HitTarget in its hierarchy it adds a
/// collider and a HitTarget to its object, so explosions find it.
/// </summary>
public class Unit : MonoBehaviour, IHitTarget
{
    public float HP = 100f;
    public float Speed = 2f;
    public Vector3 ChestOffset = new Vector3(0f, 1.3f, 0f);
    public string AlertAnimation = "alert";
    public float AlertAnimationLength = 1f;
    public string DeathAnimation = "death";
    public float DeathAnimationLength = 1f;

    private UnitBodyHuman _body;
    private UnitNavi _navi;
    private UnitMind _mind;
    private bool _neutralized;

    public bool IsDuringNeutralization { get; private set; }
    public bool IsAlerted { get; private set; }

    private void Awake()
    {
        _body = new UnitBodyHuman(this);
        _navi = new UnitNavi(this);
        _mind = new UnitMind(this);
        if (GetComponentInChildren<HitTarget>() == null)
        {
            gameObject.AddComponent<SphereCollider>();
            gameObject.AddComponent<HitTarget>();
        }
    }

    private void Update()
    {
        if (World.IsPaused)
        {
            return;
        }
        _navi.Advance(Time.deltaTime);
        string completed = _body.Advance(Time.deltaTime);
        if (completed != null)
        {
            OnAnimationComplete(completed);
        }
    }

    private void OnAnimationComplete(string animName)
    {
        if (animName == DeathAnimation)
        {
            IsDuringNeutralization = false;
        }
        _mind.OnAnimationComplete(false, animName);
    }

    public void OnHit(HitParams hitParams)
    {
        ApplyDamage(hitParams.Damage);
    }

    public void OnBlow(HitParams hitParams)
    {
        ApplyDamage(hitParams.Damage);
    }

    private void ApplyDamage(float damage)
    {
        if (_neutralized)
        {
            return;
        }
        HP -= damage;
        if (HP > 0)
        {
            return;
        }
        HP = 0;
        _neutralized = true;
        IsDuringNeutralization = true;
        _navi.Stop();
        _body.Play(DeathAnimation, DeathAnimationLength);
        Debug.Log("Unit " + name + " neutralized");
    }

    public bool IsNeutralized()
    {
        return _neutralized;
    }

    public UnitBody GetBody()
    {
        return _body;
    }

    public UnitBodyHuman GetBodyHuman()
    {
        return _body;
    }

    public UnitNavi GetNavi()
    {
        return _navi;
    }

    public UnitMind GetMind()
    {
        return _mind;
    }

    public void MarkAsAlerted()
    {
        IsAlerted = true;
    }
}
