/*
 * A shop entry for medkits: giving it adds amount medkits, or one when amount is unset. Handlers
 * receive the player's medkit count on each change. OnAmountChanged is subscribed to the player
 * when the first handler is added and removed when the last one is, rather than once per handler.
 */
using System;
using System.Xml.Serialization;

[XmlType("medkitItem")]
public class MedkitShopItem : InventoryShopItem
{
    [XmlAttribute("amount")]
    public int? amount;

    private Action<int> _onAmountChanged;

    /// <summary>
    /// The handler gets the player's new count whenever it changes.
    /// </summary>
    public void AddAmountChangedDelegate(Action<int> handler)
    {
        if (_onAmountChanged == null)
        {
            Singleton.Player.AddMedkitsAmountChangeDelegate(OnAmountChanged);
        }

        _onAmountChanged += handler;
    }

    public void RemoveAmountChangedDelegate(Action<int> handler)
    {
        _onAmountChanged -= handler;
        // Unsubscribing from the player is skipped while Singleton.Created is false.
        if (_onAmountChanged == null && Singleton.Created)
        {
            Singleton.Player.RemoveMedkitsAmountChangedDelegate(OnAmountChanged);
        }
    }

    private void OnAmountChanged()
    {
        if (_onAmountChanged != null)
        {
            _onAmountChanged(Singleton.Player.MedkitsAmount);
        }
    }

    public override bool IsConsumable()
    {
        return true;
    }

    public override void Give()
    {
        Singleton.Player.AddMedkits(amount ?? 1);
    }

    public override void Override(ShopConfigItem destShopConfigItem)
    {
        base.Override(destShopConfigItem);
        // An unset amount leaves dest's own amount; dest must be a MedkitShopItem, or the cast
        // throws.
        if (amount.HasValue)
        {
            ((MedkitShopItem)destShopConfigItem).amount = amount;
        }
    }

    public override ShopConfigItem Clone()
    {
        MedkitShopItem item = new MedkitShopItem();
        Override(item);
        return item;
    }
}
