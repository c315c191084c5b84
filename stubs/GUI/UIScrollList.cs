// Stand-in for the in-engine GUI toolkit's scroll list and its list items: the list adds,
// counts, gets, clears and scrolls items and tells its snapped delegates which item it snapped to.
using System.Collections.Generic;
using UnityEngine;

public interface IUIListObject
{
    Transform transform { get; }
}

public delegate void ItemSnappedDelegate(IUIListObject item);

public class UIListItemContainer : Component, IUIListObject
{
    private readonly List<Component> _controls = new List<Component>();

    /// <summary>Collects the GUI controls under the item, which then belong to it.</summary>
    public void ScanChildren()
    {
        _controls.Clear();
        _controls.AddRange(gameObject.GetComponentsInChildren<UIButton>(true));
        _controls.AddRange(gameObject.GetComponentsInChildren<SpriteText>(true));
        _controls.AddRange(gameObject.GetComponentsInChildren<PackedSprite>(true));
    }
}

public class UIScrollList : Component
{
    public enum ORIENTATION
    {
        HORIZONTAL,
        VERTICAL
    }

    public enum ALIGNMENT
    {
        LEFT_TOP,
        CENTER,
        RIGHT_BOTTOM
    }

    public ORIENTATION orientation;
    public ALIGNMENT alignment;
    public Vector2 viewableArea;
    public bool activateWhenAdding = true;
    public bool clipContents = true;

    private readonly List<IUIListObject> _items = new List<IUIListObject>();
    private ItemSnappedDelegate _snapped;

    /// <summary>The camera the items are drawn with; nothing is rendered here.</summary>
    public Camera renderCamera;

    /// <summary>Stand-in only: the index of the item the last ScrollToItem snapped to.</summary>
    public int ScrolledToIndex { get; private set; }

    public static UIScrollList Create(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        return go.AddComponent<UIScrollList>();
    }

    public int Count
    {
        get { return _items.Count; }
    }

    public IUIListObject GetItem(int index)
    {
        return _items[index];
    }

    /// <summary>Snaps at once to the item (the index kept within the list) and tells the delegates.</summary>
    public void ScrollToItem(int index, float scrollTime)
    {
        if (_items.Count == 0)
        {
            return;
        }
        ScrolledToIndex = System.Math.Max(0, System.Math.Min(index, _items.Count - 1));
        if (_snapped != null)
        {
            _snapped(_items[ScrolledToIndex]);
        }
    }

    public void ClearList(bool destroy)
    {
        if (destroy)
        {
            foreach (IUIListObject item in _items)
            {
                Destroy(item.transform.gameObject);
            }
        }
        _items.Clear();
        ScrolledToIndex = 0;
    }

    public void AddItem(IUIListObject item)
    {
        item.transform.parent = transform;
        if (activateWhenAdding)
        {
            item.transform.gameObject.SetActiveRecursively(true);
        }
        _items.Add(item);
    }

    /// <summary>The object must carry a UIListItemContainer.</summary>
    public void AddItem(GameObject itemGO)
    {
        AddItem(itemGO.GetComponent<IUIListObject>());
    }

    public void UpdateCamera()
    {
        renderCamera = Camera.main;
    }

    public void AddItemSnappedDelegate(ItemSnappedDelegate del)
    {
        _snapped += del;
    }
}
