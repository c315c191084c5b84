/*
 * A shop entry for reactix: giving it changes the player's reactix count by amount, or by one when
 * amount is unset. Registered handlers receive the new count from GetReactixAmount each time the
 * player reports a change. The player subscription is added with the first handler and dropped
 * with the last.
 */
using System;
using System.Xml.Serialization;

[XmlType("reactixItem")]
public class ReactixShopItem : InventoryShopItem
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
            Singleton.Player.AddReactixAmountChangedDelegate(OnAmountChanged);
        }

        _onAmountChanged += handler;
    }

    public void RemoveAmountChangedDelegate(Action<int> handler)
    {
        _onAmountChanged -= handler;
        // The player subscription is dropped only after the last handler is gone, and only while
        // Singleton.Created holds.
        if (_onAmountChanged == null && Singleton.Created)
        {
            Singleton.Player.RemoveReactixAmountChangedDelegate(OnAmountChanged);
        }
    }

    private void OnAmountChanged()
    {
        if (_onAmountChanged != null)
        {
            _onAmountChanged(Singleton.Player.GetReactixAmount());
        }
    }

    public override bool IsConsumable()
    {
        return true;
    }

    public override void Give()
    {
        Singleton.Player.ChangeReactixCount(amount ?? 1);
    }

    public override void Override(ShopConfigItem destShopConfigItem)
    {
        base.Override(destShopConfigItem);
        if (amount.HasValue)
        {
            ((ReactixShopItem)destShopConfigItem).amount = amount;
        }
    }

    public override ShopConfigItem Clone()
    {
        // Override copies this item's set values onto the fresh instance; values it leaves unset
        // keep their defaults.
        ReactixShopItem item = new ReactixShopItem();
        Override(item);
        return item;
    }
}
