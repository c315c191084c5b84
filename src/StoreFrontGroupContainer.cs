/*
 * Contract for a component that lists shop groups, is initialised with a config and the item
 * container, and tracks the selected group.
 */
using Package.StoreFront;
using UnityEngine;

public abstract class StoreFrontGroupContainer : MonoBehaviour {
    public abstract void        Init(ShopConfig shopConfig, StoreFrontItemContainer itemContainer);
    public abstract void        Clear();
    public abstract void        SelectGroup(ShopConfigGroup shopConfigGroup);
    public abstract ShopConfigGroup GetSelectedGroup();
}
