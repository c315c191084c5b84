/*
 * Handles gauss gun hits and pooled visual effects for two weapon types. Create builds a holder
 * object for a type. Start then makes three muzzle-flash instances and ten hit-effect instances
 * from that type's prefabs and parents them under the holder. Each Shot plays a free muzzle flash
 * at the muzzle transform, hits every live enemy whose chest lies within radius r of the shot ray,
 * and plays a free hit effect on each of them. An effect's active flag marks it as in use, and a
 * coroutine clears it once the particle duration has elapsed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GaussGun : MonoBehaviour
{
    /// <summary>
    /// Pool sizes: at most three muzzle flashes and ten hit effects play at once. Requests beyond
    /// that are skipped, not queued.
    /// </summary>
    private const int SHOT_EFFECTS_MAX_COUNT = 3;
    private const int HIT_EFFECTS_MAX_COUNT = 10;

    private const float DEBUG_RAY_LENGTH = 200;
    private const int DEBUG_NUM_RAYS = 64;
    private const float DEBUG_DRAW_DURATION = 1.0f;
    private static Color DEBUG_RAY_COLOR = new Color(1, 0, 1, 0.5f);

    /// <summary>
    /// Shared by all instances and filled once by the static constructor. Indexing it with any type
    /// other than the two added throws KeyNotFoundException.
    /// </summary>
    private static Dictionary<Weapon.EType, GaussGunConfig> Config;
    private Weapon.EType _gaussGunType;

    private GameObject[] _shotEffects = new GameObject[SHOT_EFFECTS_MAX_COUNT];
    private ParticleSystem[][] _shotEffectsPSS = new ParticleSystem[SHOT_EFFECTS_MAX_COUNT][];
    private float _shotEffectDuration;

    private ParticleSystem[] _hitEffects = new ParticleSystem[HIT_EFFECTS_MAX_COUNT];

    static GaussGun()
    {
        Config = new Dictionary<Weapon.EType, GaussGunConfig>();

        Config.Add(Weapon.EType.CHAIN,
            new GaussGunConfig("GaussGun", "Assets/Weapons/MuzzleFlash/GaussGunShotFX.prefab", "Assets/Weapons/MuzzleFlash/GaussGunHitFX.prefab"));

        Config.Add(Weapon.EType.CHAIN_RED,
            new GaussGunConfig("GaussGunRed", "Assets/Weapons/MuzzleFlash/GaussGunShotFXRed.prefab", "Assets/Weapons/MuzzleFlash/GaussGunHitFXRed.prefab"));
    }

    /// <summary>
    /// The holder name comes from Config, so an unlisted type throws before any object exists.
    /// Effects load later, in Start, so Shot must not be called before Unity has run Start on the
    /// new component.
    /// </summary>
    public static GaussGun Create(Weapon.EType gaussGunType)
    {
        var holderObject = new GameObject(Config[gaussGunType].HolderName);
        var gaussGun = holderObject.AddComponent<GaussGun>();

        gaussGun.SetType(gaussGunType);

        return gaussGun;
    }

    /// <summary>
    /// The hit is applied whether or not an effect slot is free. Returns true when at least one
    /// unit was inside the cylinder.
    /// </summary>
    public bool Shot(HitParams hitParams, Transform muzzleDummy, float r)
    {
        DrawShotEffect(hitParams.HitRay, muzzleDummy);

        var units = GetUnitsNearRay(hitParams.HitRay, r);
        foreach (var unit in units)
        {
            unit.OnHit(hitParams);
            DrawHitEffectOnUnit(unit);
        }

        return units.Count > 0;
    }

    private void SetType(Weapon.EType gaussGunType)
    {
        _gaussGunType = gaussGunType;
    }

    private void Start()
    {
        LoadEffects();
    }

    private void OnDestroy()
    {
        _shotEffects = null;
        _shotEffectsPSS = null;
        _hitEffects = null;
    }

    private void LoadEffects()
    {
        LoadShotEffect();
        LoadHitEffect();

        foreach (var effect in _shotEffects)
        {
            effect.transform.parent = transform;
        }

        foreach (var effect in _hitEffects)
        {
            effect.transform.parent = transform;
        }
    }

    /// <summary>
    /// The prefab is loaded once and instantiated per slot. Each instance starts inactive on the
    /// "PlayerWeapon" layer. Its particle systems, including inactive children (the true argument),
    /// are cached so DrawShotEffect need not search for them.
    /// </summary>
    private void LoadShotEffect()
    {
        Object effectPrefab = Zenmetor.AssetBundles.AssetBundles.Load(Config[_gaussGunType].ShotEffectPrefabPath);
        for (int i = 0; i < _shotEffects.Length; i++)
        {
            GameObject shotEffect = (GameObject)Instantiate(effectPrefab);
            Utils.SetLayerToRenderers(shotEffect, "PlayerWeapon");
            shotEffect.SetActiveRecursively(false);
            _shotEffects[i] = shotEffect;
            _shotEffectsPSS[i] = shotEffect.GetComponentsInChildren<ParticleSystem>(true);
        }

        // All instances come from one prefab, so the longest particle duration of the first
        // instance serves every slot. For example, child durations 0.3 and 0.8 give 0.8 seconds.
        _shotEffectDuration = 0;
        foreach (var ps in _shotEffectsPSS[0])
        {
            if (ps.duration > _shotEffectDuration) _shotEffectDuration = ps.duration;
        }
    }

    private void LoadHitEffect()
    {
        // Only the root ParticleSystem of each hit instance is kept. Its GameObject's active flag
        // is the in-use marker that GetAvailableHitEffect checks.
        Object effectPrefab = Zenmetor.AssetBundles.AssetBundles.Load(Config[_gaussGunType].HitEffectPrefabPath);
        for (int i = 0; i < _hitEffects.Length; i++)
        {
            GameObject hitEffect = (GameObject)Instantiate(effectPrefab);
            hitEffect.active = false;
            _hitEffects[i] = hitEffect.GetComponent<ParticleSystem>();
        }
    }

    private void DrawShotEffect(Ray ray, Transform muzzleDummy)
    {
        // -1 means all three flashes are still playing, so this shot shows none.
        var effectId = GetAvailableShotEffectID();
        if (effectId < 0)
        {
            return;
        }

        var shotEffect = _shotEffects[effectId];
        var shotEffectPSs = _shotEffectsPSS[effectId];

        // The muzzle pose is copied once. The effect stays parented to the holder and does not
        // follow the muzzle afterwards.
        shotEffect.transform.position = muzzleDummy.position;
        shotEffect.transform.rotation = muzzleDummy.rotation;

        shotEffect.SetActiveRecursively(true);
        foreach (var ps in shotEffectPSs)
        {
            ps.Play();
        }

        StartCoroutine(DisableShotEffectAfterTime(shotEffect));
    }

    private int GetAvailableShotEffectID()
    {
        for (int i = 0; i < _shotEffects.Length; i++)
        {
            if (!_shotEffects[i].active)
            {
                return i;
            }
        }

        return -1;
    }

    private IEnumerator DisableShotEffectAfterTime(GameObject shotEffect)
    {
        yield return new WaitForSeconds(_shotEffectDuration);

        shotEffect.SetActiveRecursively(false);
    }

    private void DrawHitEffectOnUnit(Unit unit)
    {
        // A unit without a body has no chest position to place the effect at, so it gets no
        // effect, though Shot has already applied its hit.
        if (unit == null || unit.GetBody() == null) return;

        var hitEffect = GetAvailableHitEffect();
        if (hitEffect == null)
        {
            return;
        }

        hitEffect.gameObject.SetActiveRecursively(true);
        hitEffect.transform.position = unit.GetBody().ChestPosition;

        hitEffect.Play();

        StartCoroutine(DisableHitEffectAfterTime(hitEffect));
    }

    private ParticleSystem GetAvailableHitEffect()
    {
        foreach (var hitEffect in _hitEffects)
        {
            if (!hitEffect.gameObject.active)
            {
                return hitEffect;
            }
        }

        return null;
    }

    private IEnumerator DisableHitEffectAfterTime(ParticleSystem hitEffect)
    {
        // Waits only for the root system's duration; unlike the shot effect, child systems are not
        // considered.
        yield return new WaitForSeconds(hitEffect.duration);

        hitEffect.gameObject.active = false;
    }

    /// <summary>
    /// Tests each live enemy's chest against a cylinder of radius r around the ray's line. Project
    /// gives the chest's foot point on the line, and squared distances avoid a square root.
    /// Example: origin (0,0,0), direction (0,0,1), chest (1,0,5), r = 1.5 gives foot (0,0,5) and
    /// squared distance 1 ≤ 2.25, so the unit is included. The line runs both ways, so units behind
    /// the origin count too. With no match the list is empty.
    /// </summary>
    private static List<Unit> GetUnitsNearRay(Ray ray, float r)
    {
        var units = World.EnemiesManager.LiveUnits;

        var unitsInCylinder = new List<Unit>();

        var r2 = r * r;
        foreach (var unit in units)
        {
            // GetBody() is dereferenced here without a null check, so every live unit passed in
            // must have a body.
            var unitChest = unit.GetBody().ChestPosition;
            var projectionOnRay = ray.origin + Vector3.Project(unitChest - ray.origin, ray.direction);
            var distanceToRayProjection = Vector3.SqrMagnitude(unitChest - projectionOnRay);
            if (distanceToRayProjection <= r2)
            {
                unitsInCylinder.Add(unit);
            }
        }

        return unitsInCylinder;
    }

    /// <summary>
    /// The Conditional attribute removes calls to this method wherever UNITY_EDITOR is not defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private static void DebugDrawCylinder(Ray ray, float r)
    {
        // Starts with an offset of r along the ray's horizontal perpendicular. Rotating it by
        // 360/64 = 5.625 degrees about the ray each step traces 64 lines on the cylinder surface.
        var xRayOffset = r * Vector3.Cross(ray.direction, Vector3.up).normalized;

        var rayCylinder = DEBUG_RAY_LENGTH * ray.direction;
        var angle = 360.0f / (float)DEBUG_NUM_RAYS;
        var rayRotation = Quaternion.AngleAxis(angle, ray.direction);

        for (int i = 0; i < DEBUG_NUM_RAYS; i++)
        {
            Debug.DrawRay(ray.origin + xRayOffset, rayCylinder, DEBUG_RAY_COLOR, DEBUG_DRAW_DURATION);
            xRayOffset = rayRotation * xRayOffset;
        }
    }

    /// <summary>
    /// Immutable per-type settings: the holder object name and the asset paths of the shot and hit
    /// effect prefabs.
    /// </summary>
    private class GaussGunConfig
    {
        public GaussGunConfig(string holderName, string shotEffectPrefabPath, string hitEffectPrefabPath)
        {
            HolderName = holderName;
            ShotEffectPrefabPath = shotEffectPrefabPath;
            HitEffectPrefabPath = hitEffectPrefabPath;
        }

        public string HolderName { get; private set; }
        public string ShotEffectPrefabPath { get; private set; }
        public string HitEffectPrefabPath { get; private set; }
    }
}
