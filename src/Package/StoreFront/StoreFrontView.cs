/*
 * Connects one shop config to a group container and an item container found among this object's
 * children. Awake locates both containers, so Init must run after Awake. Init initialises the item
 * container first and then passes it to the group container along with the config.
 */
using UnityEngine;

namespace Package.StoreFront {
    public class StoreFrontView : MonoBehaviour {
        private StoreFrontGroupContainer _groupContainer;

        private StoreFrontItemContainer _itemContainer;

        private ShopConfig _shopConfig;

        public StoreFrontGroupContainer groupContainer => _groupContainer;

        public StoreFrontItemContainer itemContainer => _itemContainer;

        public ShopConfig shopConfig => _shopConfig;

        protected void Awake() {
            _groupContainer = GetComponentInChildren<StoreFrontGroupContainer>();
            _itemContainer = GetComponentInChildren<StoreFrontItemContainer>();
        }

        public void Init(ShopConfig shopConfig) {
            _shopConfig = shopConfig;

            _itemContainer.Init(shopConfig);
            _groupContainer.Init(shopConfig, _itemContainer);
        }
    }
}
