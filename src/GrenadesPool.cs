/*
 * Preloads grenade objects by type and hands them out. GetGrenade activates and returns the first
 * inactive item of the type. When every item of that type is active, it loads a new one flagged
 * NotInPool. Release destroys flagged items and deactivates and reparents pooled ones, so the pool
 * never grows past its preload.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrenadesPool : MonoBehaviour
{
    public enum GrenadeType
    {
        Flashbang,
        Fragmentation,
        Rocket
    }

    private const string OBJECT_NAME = "GrenadesPool";

    private readonly Dictionary<GrenadeType, string> _grenadePrefabPaths;
    private List<GrenadePoolItem> _pool;

    /// <summary>
    /// Both fields are set in the constructor, so the path table and list exist before Awake runs.
    /// </summary>
    public GrenadesPool()
    {
        _grenadePrefabPaths = new Dictionary<GrenadeType, string>
        {
            {
                GrenadeType.Flashbang, "Assets/Weapons/Flashbang/Flashbang.FBX"
            },
            {
                GrenadeType.Fragmentation, "Assets/Weapons/FragGrenade/FragGrenade.FBX"
            },
            {
                GrenadeType.Rocket, "Assets/Weapons/GrenadeLauncher/Grenade.FBX"
            }
        };

        _pool = new List<GrenadePoolItem>();
    }

    /// <summary>
    /// AddComponent runs Awake at once, so the returned pool is already filled.
    /// </summary>
    public static GrenadesPool Create()
    {
        var grenadesPoolObject = new GameObject(OBJECT_NAME);
        return grenadesPoolObject.AddComponent<GrenadesPool>();
    }

    public GrenadePoolItem GetGrenade(GrenadeType grenadeType)
    {
        foreach (var poolItem in _pool)
        {
            if (poolItem.IsAvailable(grenadeType))
            {
                poolItem.SetVisible(true);
                return poolItem;
            }
        }

        return CreateNonPoolGrenade(grenadeType);
    }

    public void Release(GrenadePoolItem grenade)
    {
        if (grenade.NotInPool)
        {
            Destroy(grenade.GrenadeObject);
        }
        else
        {
            grenade.SetVisible(false);
            // Reparenting under the pool object undoes the detachment done when the grenade
            // started flying.
            grenade.GrenadeObject.transform.parent = transform;
        }
    }

    private void Awake()
    {
        // Preload counts are 3 fragmentation, 3 flashbang and 10 rocket items. A fourth
        // fragmentation grenade in use at once is loaded as a non-pool item.
        AddGrenadesToPool(GrenadeType.Fragmentation, 3);
        AddGrenadesToPool(GrenadeType.Flashbang, 3);
        AddGrenadesToPool(GrenadeType.Rocket, 10);
        HideAll();
    }

    private void AddGrenadesToPool(GrenadeType grenadeType, int grenadesCount)
    {
        for (int i = 0; i < grenadesCount; i++)
        {
            AddGrenadeToPool(grenadeType);
        }
    }

    private void AddGrenadeToPool(GrenadeType grenadeType)
    {
        _pool.Add(LoadGrenade(grenadeType));
    }

    private GrenadePoolItem LoadGrenade(GrenadeType grenadeType)
    {
        // Every grenade, pooled or not, starts as a child of the pool object.
        var grenadeObject = Utils.LoadAndInstantiateFromAssetBundles(_grenadePrefabPaths[grenadeType]);
        grenadeObject.transform.parent = transform;
        return new GrenadePoolItem(grenadeType, grenadeObject);
    }

    private void HideAll()
    {
        foreach (var poolItem in _pool)
        {
            poolItem.SetVisible(false);
        }
    }

    private GrenadePoolItem CreateNonPoolGrenade(GrenadeType grenadeType)
    {
        var grenade = LoadGrenade(grenadeType);
        grenade.NotInPool = true;
        return grenade;
    }
}
