/*
 * Builds the tappable group tabs from a shop config and passes taps to the item container. Init
 * clears any earlier buttons, keeps the item container, then makes each button object with its
 * UIButton and group button, and selects the first group. SelectGroup records the choice and tells
 * the item container to show it, so Init must run before any selection.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Group side of the store: one CK2StoreFrontGroupButton (with a UIButton, named by the group id)
/// per visible group; a tap shows that group in the item container. The first group is selected on
/// Init.
/// </summary>
public abstract class ComboStoreFrontGroupContainer : StoreFrontGroupContainer
{
    protected List<StoreFrontGroupButton> groupButtons = new List<StoreFrontGroupButton>();

    private StoreFrontItemContainer _itemContainer;
    private ShopConfigGroup _selectedGroup;

    public abstract void FoldButtons();

    public abstract void UnfoldButtons();

    public override void Init(ShopConfig shopConfig, StoreFrontItemContainer itemContainer)
    {
        // Clearing first keeps a repeated Init from leaving the earlier buttons alive.
        Clear();
        _itemContainer = itemContainer;

        foreach (ShopConfigGroup group in shopConfig.groups)
        {
            GameObject go = new GameObject(group.id);
            go.transform.parent = transform;
            // The UIButton must exist before SetOnClickDelegate, whose first call hooks the
            // UIButton on this object.
            go.AddComponent<UIButton>();
            StoreFrontGroupButton button = go.AddComponent<CK2StoreFrontGroupButton>();
            button.Init(group, this);
            button.SetOnClickDelegate(OnGroupButtonClick);
            groupButtons.Add(button);
        }

        // With no groups, nothing is shown and GetSelectedGroup stays null.
        if (groupButtons.Count > 0)
        {
            SelectGroup(groupButtons[0].shopConfigGroup);
        }
    }

    public override void Clear()
    {
        foreach (StoreFrontGroupButton button in groupButtons)
        {
            Destroy(button.gameObject);
        }

        groupButtons.Clear();
        _selectedGroup = null;
    }

    public override void SelectGroup(ShopConfigGroup shopConfigGroup)
    {
        _selectedGroup = shopConfigGroup;
        // _itemContainer is only set in Init, so calling this earlier has no container to show the
        // group in.
        _itemContainer.ShowGroup(shopConfigGroup);
    }

    public override ShopConfigGroup GetSelectedGroup()
    {
        return _selectedGroup;
    }

    private void OnGroupButtonClick(StoreFrontGroupButton groupButton)
    {
        SelectGroup(groupButton.shopConfigGroup);
    }
}
