/*
 * Base for a button tied to one shop group. Init stores the group and subclasses may extend it;
 * each subclass decides how a click reaches the delegate it is given.
 */
using Package.StoreFront;
using UnityEngine;

public abstract class StoreFrontGroupButton : MonoBehaviour {
    public delegate void OnClickDelegate(StoreFrontGroupButton groupButton);

    protected ShopConfigGroup _shopConfigGroup;

    public ShopConfigGroup shopConfigGroup => _shopConfigGroup;

    public abstract void SetOnClickDelegate(OnClickDelegate onClickDelegate);

    public virtual void Init(ShopConfigGroup shopConfigGroup, StoreFrontGroupContainer container) {
        _shopConfigGroup = shopConfigGroup;
    }
}
