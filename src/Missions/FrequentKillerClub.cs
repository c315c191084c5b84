/*
 * Ranks the player by level from a fixed, level-ordered table and pays hard currency for ranks
 * newly reached. Awake reads the saved rank and subscribes to level changes. OnLevelChanged maps
 * the new level to a rank, pays each rank between the saved one and the new one, then saves it.
 * The rank name and icon getters work from the current level, not the saved rank. GetOffer
 * separately scans the shop for a weapon.
 */
using UnityEngine;
using Zenmetor.Localization;

/// <summary>
/// The club ranks the player by level. Reaching a rank pays its reward in hard currency; the rank
/// reached is saved ("FrequentKillerClub.Rank").
/// </summary>
public class FrequentKillerClub : MonoBehaviour
{
    /// <summary>What a rank pays when it is reached.</summary>
    public class Reward
    {
        public Reward(string rankNameId, int hardCurrency)
        {
            RankNameId = rankNameId;
            HardCurrency = hardCurrency;
        }

        public string RankNameId { get; private set; }

        public int HardCurrency { get; private set; }

        public override string ToString()
        {
            return Strings.GetStringFormat("{0}: {1} hard currency", Strings.GetString(RankNameId), HardCurrency);
        }
    }

    private class Rank
    {
        public int Level;

        public string NameId;

        public string IconPath;

        public Reward Reward;

        public Rank(int level, string nameId, string iconPath, int hardCurrency)
        {
            Level = level;
            NameId = nameId;
            IconPath = iconPath;
            Reward = new Reward(nameId, hardCurrency);
        }
    }

    private const string RANK_KEY = "FrequentKillerClub.Rank";

    private const string ICONS = "Assets/GUI/Images/FrequentKillerClub/";

    /// <summary>
    /// Must stay in ascending Level order, because RankForLevel stops at the first rank above the
    /// level. Index 0 is also the default saved rank, so its reward is never paid.
    /// </summary>
    private static readonly Rank[] RANKS =
    {
        new Rank(1, "Rookie", ICONS + "Rank1.png", 0),
        new Rank(5, "Hitman", ICONS + "Rank2.png", 5),
        new Rank(10, "Assassin", ICONS + "Rank3.png", 10),
        new Rank(20, "Legend", ICONS + "Rank4.png", 20)
    };

    /// <summary>
    /// Index into RANKS of the highest rank already paid.
    /// </summary>
    private int _rank;

    /// <summary>The reward of the last rank reached in this session; null before one is.</summary>
    public Reward LastReward { get; private set; }

    private void Awake()
    {
        _rank = StorageHelper.ReadInt(RANK_KEY, 0);
        Singleton.Player.AddLevelChangedDelegate(OnLevelChanged);
    }

    /// <summary>The weapon with the highest unlock level that the player may buy now; null if none.</summary>
    public InventoryShopItem GetOffer()
    {
        InventoryShopItem offer = null;
        foreach (ShopConfigItem configItem in Singleton.ShopConfig.items)
        {
            WeaponShopItem item = configItem as WeaponShopItem;
            // A strict greater-than means that among weapons tied on unlockLevel, the first one
            // found wins.
            if (item != null && item.IsAvailableForPurchase() && (offer == null || item.unlockLevel > offer.unlockLevel))
            {
                offer = item;
            }
        }
        return offer;
    }

    public string GetCurrentRankName()
    {
        return Strings.GetString(RANKS[RankForLevel(Singleton.Player.Level)].NameId);
    }

    public string GetCurrentRankIconPath()
    {
        return RANKS[RankForLevel(Singleton.Player.Level)].IconPath;
    }

    private void OnLevelChanged(int delta, int level)
    {
        int rank = RankForLevel(level);
        // A lower level, or one within the same rank, pays nothing, so the saved rank never goes
        // down.
        if (rank <= _rank)
        {
            return;
        }
        // Example: with saved rank 1, a jump to level 20 gives rank 3. Ranks 2 and 3 pay 10 + 20 =
        // 30, and LastReward becomes Legend's.
        for (int i = _rank + 1; i <= rank; i++)
        {
            Singleton.Player.AddHardCurrency(RANKS[i].Reward.HardCurrency, Player.CurrencySource.FrequentKillerClub);
        }
        _rank = rank;
        LastReward = RANKS[rank].Reward;
        StorageManagerCached.WriteCached(RANK_KEY, rank);
    }

    /// <summary>
    /// Example: level 12 passes ranks at 5 and 10 but not 20, giving index 2. Any level below 5
    /// gives 0.
    /// </summary>
    private static int RankForLevel(int level)
    {
        int rank = 0;
        while (rank + 1 < RANKS.Length && level >= RANKS[rank + 1].Level)
        {
            rank++;
        }
        return rank;
    }
}
