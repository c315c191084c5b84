using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lifetime statistics, kept in the save under "GameStats.*", and whether a mission runs.
/// </summary>
public class GameStats : MonoBehaviour
{
    private const string LIFETIME_EARNINGS_KEY = "GameStats.LifetimeEarnings";
    private const string WEAPON_USAGE_KEY = "GameStats.WeaponUsage";

    public int LifetimeEarnings
    {
        get { return StorageHelper.ReadInt(LIFETIME_EARNINGS_KEY, 0); }
        set { StorageManagerCached.WriteCached(LIFETIME_EARNINGS_KEY, value); }
    }

    /// <summary>
    /// Set by the mission flow through SetInMission.
    /// </summary>
    public bool IsInMission { get; private set; }

    /// <summary>
    /// Called when a mission starts (true) and ends (false); a started mission counts as a use
    /// of the equipped primary weapon.
    /// </summary>
    public void SetInMission(bool inMission)
    {
        IsInMission = inMission;
        if (inMission)
        {
            XmlDictionary<int, int> usage = ReadWeaponUsage();
            int id = Singleton.Player.PrimaryWeaponId;
            int count;
            usage.TryGetValue(id, out count);
            usage[id] = count + 1;
            StorageManagerCached.WriteCached(WEAPON_USAGE_KEY, usage);
        }
    }

    public void RegisterCashAdding(int count)
    {
        LifetimeEarnings += count;
    }

    public void RegisterReactixUsage(bool started)
    {
        if (started)
        {
            Increment("GameStats.ReactixUsed");
        }
    }

    public void RegisterMedkitUsage(bool wasLowHP)
    {
        Increment("GameStats.MedkitsUsed");
        if (wasLowHP)
        {
            Increment("GameStats.MedkitsUsedOnLowHP");
        }
    }

    /// <summary>
    /// The weapon taken into the most missions; the primary weapon before any mission.
    /// </summary>
    public int GetFavoriteWeaponId()
    {
        int favorite = Singleton.Player.PrimaryWeaponId;
        int best = 0;
        foreach (KeyValuePair<int, int> pair in ReadWeaponUsage())
        {
            if (pair.Value > best)
            {
                favorite = pair.Key;
                best = pair.Value;
            }
        }
        return favorite;
    }

    private XmlDictionary<int, int> ReadWeaponUsage()
    {
        return StorageHelper.ReadXml<XmlDictionary<int, int>>(WEAPON_USAGE_KEY) ?? new XmlDictionary<int, int>();
    }

    private static void Increment(string key)
    {
        StorageManagerCached.WriteCached(key, StorageHelper.ReadInt(key, 0) + 1);
    }
}
