/*
 * Shows how many of a consumable shop item the player owns, in a child SpriteText named
 * AmountCount, and keeps that number current. Init matches the item against four item types,
 * registers OnAmountChanged with the first match, reads the starting count from Singleton.Player
 * and displays it. OnDestroy unregisters from the same item through the same order of checks.
 */
using UnityEngine;

public class AmountHandler : MonoBehaviour
{
    private ThrowingKnifeShopItem _throwingKnifeShopItem;
    private GrenadeShopItem _grenadeShopItem;
    private ReactixShopItem _reactixShopItem;
    private MedkitShopItem _medkitShopItem;
    
    public void Init (InventoryShopItem item)
    {
        // If the item is none of the four types, -1 is what gets displayed, because
        // OnAmountChanged still runs at the end.
        int count = -1;
        // Every cast runs, but only the first non-null match in the chain below is subscribed to,
        // and OnDestroy's identical chain removes the delegate from that same item.
        _throwingKnifeShopItem = item as ThrowingKnifeShopItem;
        _grenadeShopItem = item as GrenadeShopItem;
        _reactixShopItem = item as ReactixShopItem;
        _medkitShopItem = item as MedkitShopItem;
        if(_throwingKnifeShopItem != null)
        {                    
            _throwingKnifeShopItem.AddAmountChangedDelegate(OnAmountChanged);
            count = Singleton.Player.ThrowingKnivesAmount;
        }
        else if(_grenadeShopItem != null)
        {
            _grenadeShopItem.AddAmountChangedDelegate(OnAmountChanged);
            // Grenades are counted per type, using the ID of the item's current grenade type.
            count = Singleton.Player.GetGrenadesCount(_grenadeShopItem.CurrentGrenadeType.ID);
        }
        else if(_reactixShopItem != null)
        {
            _reactixShopItem.AddAmountChangedDelegate(OnAmountChanged);
            count = Singleton.Player.GetReactixAmount();
        }
        else if (_medkitShopItem != null)
        {
            _medkitShopItem.AddAmountChangedDelegate(OnAmountChanged);
            count = Singleton.Player.MedkitsAmount;
        }
        OnAmountChanged(count);
    }
	
    private void OnAmountChanged (int amount)
    {
        // The text component is found by name on every change rather than cached.
        Utils.FindComponent<SpriteText>(transform, "AmountCount").Text = amount.ToString();
    }

    private void OnDestroy()
    {
        if(_throwingKnifeShopItem != null)
        {                    
            _throwingKnifeShopItem.RemoveAmountChangedDelegate(OnAmountChanged);
        }
        else if(_grenadeShopItem != null)
        {
            _grenadeShopItem.RemoveAmountChangedDelegate(OnAmountChanged);
        }
        else if(_reactixShopItem != null)
        {
            _reactixShopItem.RemoveAmountChangedDelegate(OnAmountChanged);
        }
        else if (_medkitShopItem != null)
        {
            _medkitShopItem.RemoveAmountChangedDelegate(OnAmountChanged);
        }
    }
}
