/*
 * Contract for an item container: initialise from a config, clear, add one item, and show a
 * group's items.
 */
using Package.StoreFront;
using UnityEngine;

public abstract class StoreFrontItemContainer : MonoBehaviour {
    public abstract void Init(ShopConfig shopConfig);
    public abstract void Clear();
    public abstract void AddItem(StoreFrontItem storeFrontItem);
    public abstract void ShowGroup(ShopConfigGroup shopConfigGroup);
}
