/*
 * Drives the shop through the same entry points the game uses and checks currency, inventory,
 * equipment, labels and analytics lines after each step. Those entry points are store plates built
 * from item prefabs and their pressed buy buttons, direct Purchase calls, the insufficient-funds
 * view, the device purchase callbacks and the bundles store group. Items are looked up by id in
 * Singleton.ShopConfig, so the expected prices, amounts and pack sizes come from that config. Run
 * advances engine frames so that objects created by a press get their updates before the
 * assertions read them.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Buying items, the insufficient-funds offers, the item kinds, bundles and real-money items.</summary>
public class BuyingTests : GameTest
{
    /// <summary>
    /// Looks up a shop item by id and casts it to the kind the test expects. An unknown id gives
    /// null from Find, and a wrong kind throws InvalidCastException, so either one fails the test
    /// at its first use.
    /// </summary>
    private static T Item<T>(string id) where T : ShopConfigItem
    {
        return (T)Singleton.ShopConfig.items.Find(x => x.id == id);
    }

    /// <summary>The item's store plate, as the store front builds it.</summary>
    private static Transform Plate(InventoryShopItem item)
    {
        // Builds the plate from the item's own prefab and initialises it with the item. Labels
        // such as AmountCount are then read from a live plate, which the tests expect to refresh
        // after a purchase.
        GameObject plate = Utils.LoadAndInstantiateFromAssetBundles(item.prefab);
        plate.GetComponent<InventoryStoreFrontItemPlate>().Init(item);
        return plate.transform;
    }

    /// <summary>
    /// Reads the current text of the named SpriteText found under root.
    /// </summary>
    private static string Text(Transform root, string name)
    {
        return Utils.FindComponent<SpriteText>(root, name).Text;
    }

    [Fact]
    public void TappingBuyPaysGivesEquipsAndTellsTheBuyerAndTheAnalytics()
    {
        Player p = Singleton.Player;
        // Runs one frame before the balance is sampled, so the baseline is taken after any
        // first-frame updates.
        Run(1);
        int soft = p.SoftCurrency;
        GrenadeShopItem flashbangs = Item<GrenadeShopItem>("grenade_flash");
        string bought = null;
        // Records the id passed to purchase listeners; the final assertions use it to check that
        // the callback fired with this item's id.
        flashbangs.AddOnPurchaseAction(id => bought = id);
        Transform plate = Plate(flashbangs);
        Assert.Equal("0", Text(plate, "AmountCount"));

        // The plate's own buy button is pressed. The test expects soft currency to drop by the
        // price, grenade "2" to be equipped with the item's amount, the plate label to refresh and
        // a CONSUMABLE_PURCHASED log line that names the item.
        Utils.FindComponent<UIButton>(plate, "BuyButton").Press();
        Assert.Equal(soft - (int)flashbangs.price, p.SoftCurrency);
        Assert.Equal(flashbangs.amount, p.GetGrenadesCount("2"));
        Assert.Equal("2", p.CurrentGrenade.ID);
        Assert.Equal(flashbangs.amount.ToString(), Text(plate, "AmountCount"));
        Assert.Equal("grenade_flash", bought);
        Assert.True(Engine.Log.Exists(line => line.Contains("CONSUMABLE_PURCHASED") && line.Contains("grenade_flash")));
    }

    [Fact]
    public void EachKindGivesWhatItsNameSays()
    {
        Player p = Singleton.Player;
        Run(1);
        // The currency is topped up first so that every purchase in the loop can be paid; hard is
        // sampled after the top-up.
        p.AddSoftCurrency(10000, Player.CurrencySource.Cheats);
        p.AddHardCurrency(100, Player.CurrencySource.Cheats);
        int hard = p.HardCurrency;
        // Stores.xml: 5 knives, 1 reactix (hard), 1 medkit.
        var kinds = new (string id, int amount, Func<int> count)[]
        {
            ("throwing_knife", 5, () => p.ThrowingKnivesAmount), ("reactix", 1, p.GetReactixAmount), ("medkit", 1, () => p.MedkitsAmount),
        };
        // For each kind, the owned count must rise by exactly the configured amount, and the plate
        // must show the new total.
        foreach (var kind in kinds)
        {
            int before = kind.count();
            Transform plate = Plate(Item<InventoryShopItem>(kind.id));
            Utils.FindComponent<UIButton>(plate, "BuyButton").Press();
            Assert.Equal(before + kind.amount, kind.count());
            Assert.Equal(kind.count().ToString(), Text(plate, "AmountCount"));
        }
        // The reactix is the only hard-currency item in the loop, so the whole loop is expected to
        // spend 10 hard currency.
        Assert.Equal(hard - 10, p.HardCurrency);

        // The armour is already owned once before Purchase is called; the test expects it to be
        // equipped with its uses at the maximum.
        p.SetArmorsCount("armor_light", 1);
        Item<ArmorShopItem>("armor_light").Purchase();
        Assert.Equal("armor_light", p.CurrArmor.Id);
        Assert.Equal(p.CurrArmor.MaxUsesCount, p.CurrArmor.UsesCount);
        // A clone of an item whose armour was looked up hears the equip changes of that armour.
        ArmorShopItem clone = (ArmorShopItem)Item<ArmorShopItem>("armor_light").Clone();
        int changes = 0;
        clone.AddEquipStateChangedAction(() => changes++);
        // Switching the current armour away must fire the clone's equip-state listener exactly
        // once.
        p.SetCurrentArmorId("armor_heavy");
        Assert.Equal(1, changes);

        // A weapon purchase marks the item as purchased and makes that same Weapon instance the
        // primary weapon.
        WeaponShopItem sniper = Item<WeaponShopItem>("weapon_sniper");
        sniper.Purchase();
        Assert.True(sniper.IsPurchaised());
        Assert.Same(sniper.Weapon, p.PrimaryWeapon);
    }

    [Fact]
    public void WithoutTheFundsTheNearestCurrencyOffersOpenAndCloseOnceThePlayerCanPay()
    {
        // Writes the completed-tutorial flag into cached storage before anything is bought, so the
        // purchase below runs with that flag set.
        StorageManagerCached.Write("Tutorial.Completed", true);
        Player p = Singleton.Player;
        Run(1);
        int soft = p.SoftCurrency;
        WeaponShopItem sniper = Item<WeaponShopItem>("weapon_sniper");
        sniper.Purchase();
        // Two frames let the insufficient-funds view appear; the refused purchase leaves the
        // balance and ownership unchanged.
        Run(2);
        Transform view = GameObject.Find("InsufficientFunds").transform;
        Assert.Equal(soft, p.SoftCurrency);
        Assert.False(sniper.IsPurchaised());
        // Lacking 4,000: the packs of 5,000, 12,000 (+20%) and 30,000, one pack needed.
        Assert.Equal("BUY 1 X 5,000 CASH FOR $4?", Text(view, "DoYouWant"));
        Assert.Equal("5,000", Text(Utils.FindTransform(view, "Offer"), "NCurrency"));
        Assert.Equal("12,000", Text(Utils.FindTransform(view, "Offer1"), "NCurrency"));
        Assert.Equal("+20% BONUS", Text(Utils.FindTransform(view, "Offer1"), "Bonus"));
        Assert.Equal("30,000", Text(Utils.FindTransform(view, "Offer2"), "NCurrency"));

        // Adding exactly the 4,000 shortfall and running two frames is expected to close the view
        // on its own, without completing the sniper purchase.
        p.AddSoftCurrency(4000, Player.CurrencySource.Cheats);
        Run(2);
        Assert.Null(GameObject.Find("InsufficientFunds"));
        Assert.False(sniper.IsPurchaised());

        // In a mission, lacking 230 hard currency: two packs, each with its currency icon.
        Singleton.Stats.SetInMission(true);
        Item<InventoryShopItem>("weapon_gauss_red").Purchase();
        Run(1);
        view = GameObject.Find("InsufficientFunds").transform;
        Assert.Equal("YOU NEED 230 MORE IDS_HARD_CURRENCY", Text(view, "YouNeed"));
        Assert.Equal("400", Text(Utils.FindTransform(view, "Offer"), "NCurrency"));
        Assert.Equal("1,000", Text(Utils.FindTransform(view, "Offer1"), "NCurrency"));
        // Only two packs are offered, so the third offer slot is hidden.
        Assert.False(Utils.FindTransform(view, "Offer2").gameObject.active);
        // The free gold button is removed, so the two offers take the places of Offer1 and Offer2.
        Assert.Equal(new Vector3(0f, 10f, 0f), Utils.FindTransform(view, "Offer").localPosition);
        Assert.Equal(new Vector3(0f, 20f, 0f), Utils.FindTransform(view, "Offer1").localPosition);
        // Each offer's IconOffset holds an instantiated currency icon, and the name of its first
        // child shows that hard currency was chosen.
        Assert.Equal("HardCurrency(Clone)", Utils.FindTransform(view, "Offer").FindChild("IconOffset").GetChild(0).name);
    }

    [Fact]
    public void ARealMoneyItemCompletesOnlyOnTheDevicesPaidReply()
    {
        Player p = Singleton.Player;
        Run(1);
        // medkit_pack is a real-money item: Purchase is expected to call BuyProduct on the Android
        // activity rather than spend game currency.
        InventoryShopItem pack = Item<InventoryShopItem>("medkit_pack");
        // The Singleton GameObject receives the device's purchase replies, which the test delivers
        // with SendMessage.
        GameObject receiver = GameObject.Find("Singleton");

        pack.Purchase();
        Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity.BuyProduct(medkit_pack)", AndroidJavaObject.Calls);
        // Thirty frames without a reply grant nothing.
        Run(30);
        Assert.Equal(0, p.MedkitsAmount);
        // A cancel ends the pending purchase, so a completion that arrives afterwards for the same
        // product grants nothing.
        receiver.SendMessage("OnPurchaseCancel", "medkit_pack");
        receiver.SendMessage("OnPurchaseCompelete", "medkit_pack");
        Assert.Equal(0, p.MedkitsAmount);

        // A new purchase followed by its completion grants the pack's five medkits.
        pack.Purchase();
        receiver.SendMessage("OnPurchaseCompelete", "medkit_pack");
        Assert.Equal(5, p.MedkitsAmount);
    }

    [Fact]
    public void ABundlesStorePlateOpensItsDialogWhichListsTheBundleAndBuyingItGivesItsItemsShowsThePopupAndRefreshesTheStore()
    {
        Player p = Singleton.Player;
        Run(1);
        // A bare store container is shown the bundles group; its inner scroll list is expected to
        // hold two plates.
        CK2DVStoreFrontItemContainer store = new GameObject("Store").AddComponent<CK2DVStoreFrontItemContainer>();
        store.ShowGroup(Singleton.ShopConfig.rawGroups.Find(g => g.id == "bundles"));
        UIScrollList storeList = Utils.FindComponent<UIScrollList>(store.transform, "internal_UIScrollList");
        Assert.Equal(2, storeList.Count);
        p.AddHardCurrency(30, Player.CurrencySource.Cheats);
        int hard = p.HardCurrency;

        Transform bundlePlate = storeList.GetItem(0).transform;
        Assert.Equal("STARTER BUNDLE", Text(bundlePlate, "Name"));
        // Pressing a bundle plate's buy button only opens the bundle dialog and spends no currency
        // yet.
        Utils.FindComponent<UIButton>(bundlePlate, "BuyButton").Press();
        Assert.Equal(hard, p.HardCurrency);
        Transform dialog = GameObject.Find("BundlePackDialog(Clone)").transform;
        UIScrollList plates = Utils.FindComponent<UIScrollList>(dialog, "ItemsList");
        Assert.Equal("STARTER BUNDLE", Text(dialog, "TitleText"));
        Assert.Equal(4, plates.Count);
        Assert.Equal("SNIPER RIFLE", Text(plates.GetItem(0).transform, "Name"));
        Assert.Equal("4/4", Text(dialog, "ProgressRow"));
        plates.ScrollToItem(1, 0f);
        Assert.Equal("2/4", Text(dialog, "ProgressRow"));
        // The medkit plate's label is kept so the test can check that the dialog's plates refresh
        // after the purchase.
        SpriteText medkits = Utils.FindComponent<SpriteText>(plates.GetItem(3).transform, "AmountCount");
        Assert.Equal("0", medkits.Text);

        // Buying from the dialog is expected to spend 30 hard currency and grant each listed item:
        // weapon 3 as the primary, the scope upgrade, three type-1 grenades and one medkit.
        Utils.FindComponent<UIButton>(dialog, "BuyButton").Press();
        Assert.Equal(hard - 30, p.HardCurrency);
        Assert.Equal(3, p.PrimaryWeapon.Id);
        Assert.True(Item<WeaponUpgradeShopItem>("upgrade_scope").IsPurchaised());
        Assert.Equal(3, p.GetGrenadesCount("1"));
        Assert.Equal("1", medkits.Text);
        Assert.Equal("SUCCESS", Text(GameObject.Find("PopupWindow").transform, "Title"));
        // The bought bundle is expected to leave the store list, which drops from two plates to
        // one.
        Assert.Equal(1, storeList.Count);
    }
}
