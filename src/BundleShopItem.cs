/*
 * Shop entry for a bundle. Its contents are the visible item references of the shop-config group
 * whose id equals this item's id. Info comes from the player's bundle data by gameId and supplies
 * the name and prefabs. readyToShow, Give and Equip each call InitWeapon first to find the
 * bundle's weapon. While each weapon-upgrade item is given or equipped, it is pointed at that
 * weapon and then reset.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlType("bundleItem")]
public class BundleShopItem : InventoryShopItem
{    
    private Player.BundleInfo _info = null;
    private WeaponShopItem _weaponItem = null;

    /// <summary>
    /// Returns null when no shop config is loaded or no group has this id; otherwise each read
    /// builds a new filtered list. A reference whose visible flag is unset counts as visible.
    /// </summary>
    public List<ShopConfigGroup.Reference> ItemRefs 
    { 
        get 
        {
            if (Singleton.ShopConfig == null)
            {
                return null;
            }
            var group = Singleton.ShopConfig.rawGroups.Find(x => x.id == id);
            if (group == null)
            {
                return null;
            }
            return group.itemRefs.FindAll(x => !x.visible.HasValue || x.visible.Value == true);
        } 
    }

    public Player.BundleInfo Info
    {
        get
        {
            if (_info == null)
            {
                // The result is cached only when non-null; a null result is looked up again on the
                // next read.
                _info = Singleton.Player.FindBundleInfo(gameId);
            }
            return _info;
        }
    }

    public override void Override(ShopConfigItem destShopConfigItem)
    {
        base.Override(destShopConfigItem);
        var item = destShopConfigItem as BundleShopItem;

        // Only the bundle info is copied. The copy finds its weapon again through InitWeapon.
        if (_info != null)
            item._info = _info;
    }
    
    public override ShopConfigItem Clone()
    {
        var item = new BundleShopItem();

        Override(item);

        return item;
    }

    public override string NameId { get { return nameId != string.Empty ? nameId : Info.NameId; } }
    public override bool IsConsumable() { return true; }
    public override string FullPrefab { get { return Info.FullPrefab; } }
    public override string ReducedPrefab { get { return Info.ReducedPrefab; } }
    public override string StorePrefab { get { return Info.StorePrefab; } }

    /// <summary>
    /// Purchases are keyed by the bundle id, where the armour entry uses gameId.
    /// </summary>
    public override string OnPurchaseId { get { return id; } }

    public override string ShortClassName { get { return "Bundle"; } }

    public override bool readyToShow
    {
        get 
        {
            InitWeapon();
            // A bundle with a weapon stops being shown once that weapon is purchased. A bundle
            // without one depends only on the base rule.
            return base.readyToShow && (_weaponItem == null || !_weaponItem.IsPurchaised());
        }
    }

    /// <summary>
    /// Takes the first reference whose item is a WeaponShopItem. When none matches, _weaponItem
    /// keeps any earlier value. ItemRefs must be non-null here.
    /// </summary>
    private void InitWeapon()
    {
        var weaponItemRef = ItemRefs.Find(x => x.item as WeaponShopItem != null);
        if (weaponItemRef != null)
        {
            _weaponItem = weaponItemRef.item as WeaponShopItem;
        }
    }
    
    public override void Give()
    {
        InitWeapon();

        foreach (var itemRef in ItemRefs)
        {
            var item = itemRef.item as InventoryShopItem;
            var upgradeItem = item as WeaponUpgradeShopItem;
            if (upgradeItem != null)
            {
                // An upgrade with no bundle weapon ends the whole method at that point. Items
                // earlier in the list have already been given, later ones are not, and neither the
                // popup nor the store refresh happens.
                if (_weaponItem == null)
                {
                    return;
                }
                // Points the upgrade at the bundle's weapon so its Give applies there. ResetWeapon
                // below undoes this after each item.
                upgradeItem.Weapon = _weaponItem.Weapon;
            }
            
            item.Give();
            
            if (upgradeItem != null)
            {
                upgradeItem.ResetWeapon();
            }
        }

        PopupsManager.CreateOKPopupWindow(Zenmetor.Localization.Strings.GetString("SUCCESS"),
            Zenmetor.Localization.Strings.GetString("All the items from the bundle pack were purchased successfully. Check  Weapon Kit to manage your purchases."),
            null , false);

        // The store front is refreshed only when one exists in the scene and has a current group.
        var storeFront = Object.FindObjectOfType(typeof(CK2DVStoreFrontItemContainer)) as CK2DVStoreFrontItemContainer;
        if (null == storeFront)
            return;
        if (storeFront.CurGroup == null)
            return;
        storeFront.UpdateGroup();
    }

    public override void Equip()
    {
        InitWeapon();

        foreach (var itemRef in ItemRefs)
        {
            var item = itemRef.item as InventoryShopItem;
            var upgradeItem = item as WeaponUpgradeShopItem;
            if (upgradeItem != null)
            {
                if (_weaponItem == null)
                {
                    return;
                }
                upgradeItem.Weapon = _weaponItem.Weapon;
            }

            // Items not available for equipment are skipped, but an upgrade still has its weapon
            // set and reset around the check.
            if (item.IsAvailableForEquipment())
            {
                item.Equip();    
            }

            if (upgradeItem != null)
            {
                upgradeItem.ResetWeapon();
            }
        }
    }    
}
