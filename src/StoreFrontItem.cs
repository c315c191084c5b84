/*
 * Base for one shop item view, initialised from a config item.
 */
using Package.StoreFront;
using UnityEngine;

public abstract class StoreFrontItem : MonoBehaviour {
    public abstract void Init(ShopConfigItem item);
}
