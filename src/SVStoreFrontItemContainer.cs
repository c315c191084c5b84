/*
 * Shows the items of one shop group in a vertical scroll list that Awake builds from the width and
 * height fields. ShowGroup clears the list and, for each ready item, instantiates its prefab,
 * initialises its StoreFrontItem and wraps it in a list item container. Prefabs are loaded once
 * per name and kept in a cache created on first use.
 */
using System.Collections.Generic;
using Package.StoreFront;
using UnityEngine;

public class SVStoreFrontItemContainer : StoreFrontItemContainer {
    public float width;
    public float height;

    private UIScrollList _list;

    private ShopConfigGroup _group;

    private Dictionary<string, Object> _prefabCache;

    public ShopConfigGroup GetShopConfigGroup() {
        return _group;
    }

    protected UIScrollList uiScrollList => _list;

    private Object GetPrefabFromCache(string prefabName) {
        if (_prefabCache == null) {
            _prefabCache = new Dictionary<string, Object>();
        }

        Object obj;
        // A name that Resources.Load misses is tried from asset bundles. The result is cached even
        // when both lookups return null, so that name is not looked up again.
        if (!_prefabCache.TryGetValue(prefabName, out obj)) {
            obj = Resources.Load(prefabName);
            if (obj == null) {
                obj = Zenmetor.AssetBundles.AssetBundles.Load(prefabName);
            }

            _prefabCache.Add(prefabName, obj);
        }

        return obj;
    }

    protected virtual void Awake() {
        _list = UIScrollList.Create("internal_UIScrollList", Vector3.zero);
        _list.orientation = UIScrollList.ORIENTATION.VERTICAL;
        _list.transform.parent = transform;
        _list.transform.localPosition = new Vector3(0f, 0f, 0f);
        _list.alignment = UIScrollList.ALIGNMENT.LEFT_TOP;
        // The viewable area uses width and height as they are when Awake runs; changing those
        // fields later does not resize the list.
        _list.viewableArea.x = width;
        _list.viewableArea.y = height;
        _list.activateWhenAdding = false;
        _list.clipContents = false;
    }

    private void OnDestroy() {
        StopCoroutine("AsyncAddItemRoutine");
    }

    public void ScrollToItem(StoreFrontItem item) {
        var i = 0;
        // Each list item's first child is compared with the target, matching the nesting AddItem
        // builds. If no match is found, i ends equal to the list count and that index is passed
        // on.
        for (; i < _list.Count; i++) {
            var listItem = _list.GetItem(i);
            var child = listItem.transform.GetChild(0);
            var storeFrontItem = child.GetComponent<StoreFrontItem>();
            if (storeFrontItem == item) {
                break;
            }
        }

        _list.ScrollToItem(i, 0.5f);
    }

    public override void Init(ShopConfig shopConfig) { }

    public override void Clear() {
        _list.ClearList(true);
    }

    private void SyncAddItem(ShopConfigItem addedItem) {
        var prefabObject = GetPrefabFromCache(addedItem.prefab);
        var prefabInstance = Instantiate(prefabObject) as GameObject;
        var storeFrontItem = prefabInstance.GetComponent<StoreFrontItem>();
        storeFrontItem.Init(addedItem);
        AddItem(storeFrontItem);
    }

    public override void AddItem(StoreFrontItem storeFrontItem) {
        var go = new GameObject("item");
        go.AddComponent<UIListItemContainer>();
        var t = storeFrontItem.transform;
        t.parent = go.transform;
        t.localPosition = Vector3.zero;
        _list.AddItem(go);
    }

    public override void ShowGroup(ShopConfigGroup shopConfigGroup) {
        // Passing the group already shown returns without rebuilding the list; this includes
        // passing null before any group has been shown.
        if (shopConfigGroup == _group) {
            return;
        }

        _group = shopConfigGroup;

        Clear();

        if (_group.itemRefs == null) {
            return;
        }

        foreach (var reference in _group.itemRefs) {
            var shopConfigItem = reference.item;
            if (!shopConfigItem.readyToShow) {
                continue;
            }

            SyncAddItem(shopConfigItem);
        }
    }
}
