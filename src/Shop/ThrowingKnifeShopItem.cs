/*
 * A shop entry for throwing knives: giving it raises the player's ThrowingKnivesAmount by amount,
 * or by one when amount is unset. Handlers receive the new amount on each change the player
 * reports. One player subscription is opened when the first handler is added and closed when the
 * last is removed.
 */
using System;
using System.Xml.Serialization;

[XmlType("throwingKnifeItem")]
public class ThrowingKnifeShopItem : InventoryShopItem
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
            Singleton.Player.AddThrowingKnivesAmountChangedDelegate(OnAmountChanged);
        }

        _onAmountChanged += handler;
    }

    public void RemoveAmountChangedDelegate(Action<int> handler)
    {
        _onAmountChanged -= handler;
        if (_onAmountChanged == null && Singleton.Created)
        {
            Singleton.Player.RemoveThrowingKnivesAmountChangedDelegate(OnAmountChanged);
        }
    }

    private void OnAmountChanged()
    {
        if (_onAmountChanged != null)
        {
            _onAmountChanged(Singleton.Player.ThrowingKnivesAmount);
        }
    }

    public override bool IsConsumable()
    {
        return true;
    }

    public override void Give()
    {
        // A config without the attribute gives one knife; a negative amount lowers the count.
        Singleton.Player.ThrowingKnivesAmount += amount ?? 1;
    }

    public override void Override(ShopConfigItem destShopConfigItem)
    {
        base.Override(destShopConfigItem);
        // Only a set amount is copied, so an override entry without amount keeps the existing one.
        if (amount.HasValue)
        {
            ((ThrowingKnifeShopItem)destShopConfigItem).amount = amount;
        }
    }

    public override ShopConfigItem Clone()
    {
        ThrowingKnifeShopItem item = new ThrowingKnifeShopItem();
        Override(item);
        return item;
    }
}
