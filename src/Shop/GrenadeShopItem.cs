/*
 * Describes a shop entry for grenades of the type named by gameId. Giving it adds amount grenades,
 * or one when amount is unset, and equipping it selects that type. Listeners can follow the
 * player's count of that type. The Add/Remove pair subscribes OnAmountChanged to the player when
 * the first handler arrives and unsubscribes it when the last handler leaves.
 */
using System;
using System.Xml.Serialization;

/// <summary>
/// A pack of grenades of the type gameid; buying it also selects that type.
/// </summary>
[XmlType("grenadeItem")]
public class GrenadeShopItem : InventoryShopItem
{
    [XmlAttribute("amount")]
    public int? amount;

    private Action<int> _onAmountChanged;

    public GrenadeType CurrentGrenadeType
    {
        get
        {
            // Looked up on every read, so it follows gameId after Override or Clone.
            return Singleton.GrenadesManager.GetGrenadeTypeByID(gameId);
        }
    }

    /// <summary>
    /// The handler gets this type's new count whenever the player's grenade counts change.
    /// </summary>
    public void AddAmountChangedDelegate(Action<int> handler)
    {
        // Subscribe to the player only on the first handler; later handlers just join the
        // multicast delegate.
        if (_onAmountChanged == null)
        {
            Singleton.Player.AddGrenadesAmountChangedDelegate(OnAmountChanged);
        }

        _onAmountChanged += handler;
    }

    public void RemoveAmountChangedDelegate(Action<int> handler)
    {
        _onAmountChanged -= handler;
        // Once no handler is left, drop the player subscription, but only while Singleton.Created
        // is true.
        if (_onAmountChanged == null && Singleton.Created)
        {
            Singleton.Player.RemoveGrenadesAmountChangedDelegate(OnAmountChanged);
        }
    }

    private void OnAmountChanged()
    {
        if (_onAmountChanged != null)
        {
            _onAmountChanged(Singleton.Player.GetGrenadesCount(gameId));
        }
    }

    public override bool IsConsumable()
    {
        return true;
    }

    public override void Give()
    {
        Singleton.Player.AddGrenades(gameId, amount ?? 1);
    }

    public override void Equip()
    {
        Singleton.Player.SetCurrentGrenadeID(gameId);
    }

    public override void Override(ShopConfigItem destShopConfigItem)
    {
        base.Override(destShopConfigItem);
        // Only a set amount is copied, so an override entry without amount keeps dest's own value.
        if (amount.HasValue)
        {
            ((GrenadeShopItem)destShopConfigItem).amount = amount;
        }
    }

    public override ShopConfigItem Clone()
    {
        GrenadeShopItem item = new GrenadeShopItem();
        Override(item);
        return item;
    }
}
