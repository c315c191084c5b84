/*
 * Shop entry for one piece of armour. It looks the armour up by gameId on first use and answers
 * name, prefab, stats, purchase and equip questions from it. That first lookup also subscribes to
 * the player's armour equip-state event, so listeners added through AddEquipStateChangedAction
 * hear about this armour only; the finalizer unsubscribes. Clone and Override carry the listeners
 * and the cached armour over to a copy.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[XmlType("armorItem")]
public class ArmorShopItem : InventoryShopItem
{
    [XmlIgnore]
    protected Action OnEquipStateChanged = null;

    private Armor _armor = null;

    public void AddEquipStateChangedAction(Action action)
    {
        OnEquipStateChanged += action;
    }

    public void RemoveEquipStateChangedAction(Action action)
    {
        OnEquipStateChanged -= action;
    }

    /// <summary>
    /// Narrows the player-wide event to this item. It fires only when the changed id equals this
    /// armour's Id.
    /// </summary>
    private void OnArmorEquipStateChanged(string id)
    {
        if (OnEquipStateChanged != null && id == Armor.Id)
            OnEquipStateChanged();
    }

    public Armor Armor
    {
        get
        {
            // Subscribing happens only on a read that finds no cached armour. If GetArmorById
            // returns null, the next read looks the armour up and subscribes again.
            if (_armor == null)
            {
                _armor = Singleton.ArmorManager.GetArmorById(gameId);

                Singleton.Player.OnArmorEquipStateChanged += OnArmorEquipStateChanged;
            }

            return _armor;
        }
    }

    ~ArmorShopItem()
    {
        // Skips touching the player once Singleton.Created is false.
        if (Singleton.Created)
            Singleton.Player.OnArmorEquipStateChanged -= OnArmorEquipStateChanged;
    }

    /// <summary>
    /// Copies the handler and the cached armour to the clone. A clone that gets the armour this way
    /// subscribes its own listener here, since its first Armor access no longer does.
    /// </summary>
    public override void Override(ShopConfigItem destShopConfigItem)
    {
        base.Override(destShopConfigItem);
        var item = destShopConfigItem as ArmorShopItem;

        // The copy gets the same delegate instance, so a listener added before cloning is notified
        // through both items.
        if (OnEquipStateChanged != null)
            item.OnEquipStateChanged = OnEquipStateChanged;

        if (_armor != null)
        {
            // Subscribes only a copy that has no armour of its own yet, so a copy that already
            // subscribed does not get a second handler.
            if (item._armor == null)
                Singleton.Player.OnArmorEquipStateChanged += item.OnArmorEquipStateChanged;
            item._armor = _armor;
        }
    }

    public override ShopConfigItem Clone()
    {
        var item = new ArmorShopItem();

        Override(item);

        return item;
    }

    /// <summary>
    /// An empty nameId falls back to the armour's own NameId. Every accessor here goes through
    /// Armor and so can trigger the lookup and subscription.
    /// </summary>
    public override string NameId { get { return nameId != string.Empty ? nameId : Armor.NameId; } }
    public override string FullPrefab { get { return Armor.FullPrefab; } }
    public override string ReducedPrefab { get { return Armor.ReducedPrefab; } }
    public override string StorePrefab { get { return Armor.StorePrefab; } }

    public float Durability { get { return Armor.Durability; } }

    public float Resist { get { return Armor.Resist; } }

    public override bool IsPurchaised()
    {
        // Counts as bought while at least one use remains; zero uses reads as not purchased.
        return Armor.UsesCount > 0;
    }

    public override bool IsEquipped()
    {
        // The player's current armour is compared by reference with this item's cached armour.
        return IsPurchaised() && Singleton.Player.CurrArmor == Armor;
    }

    public override string OnPurchaseId { get { return gameId; } }

    public override string ShortClassName { get { return "Armor"; } }

    public override void Give()
    {
        // Give sets the count to MaxUsesCount rather than adding to it.
        Armor.SetCount(Armor.MaxUsesCount);
    }

    public override void Equip()
    {
        Singleton.Player.SetCurrentArmorId(Armor.Id);
    }
}
