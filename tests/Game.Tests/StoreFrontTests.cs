/*
 * Checks the store front view: which item names the scroll list shows per group, whether items are
 * reused or rebuilt, and how the combo group buttons fold and unfold frame by frame. OpenStore
 * instantiates the store prefab and switches to it. Shown and Item read the first child of each
 * scroll list entry, and Scales reads the x scale of every group button.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The store front, its item list and its combo group buttons.</summary>
public class StoreFrontTests : GameTest
{
    private static Transform OpenStore()
    {
        GameObject store = (GameObject)Object.Instantiate(Zenmetor.AssetBundles.AssetBundles.Load("Assets/GUI/Prefabs/Store/StoreScreen.prefab"));
        ScreensManager.Instance.SwitchScreen<StoreScreen>(null);
        return store.transform.FindChild("StoreFrontView");
    }

    /// <summary>
    /// Collects the Name label of each scroll list entry in list order.
    /// </summary>
    private static List<string> Shown(Transform view)
    {
        List<string> ids = new List<string>();
        UIScrollList list = view.GetComponentInChildren<UIScrollList>();
        for (int i = 0; i < list.Count; i++)
        {
            ids.Add(list.GetItem(i).transform.GetChild(0).FindChild("Name").GetComponent<SpriteText>().Text);
        }
        return ids;
    }

    private static StoreFrontItem Item(Transform view, int index)
    {
        return view.GetComponentInChildren<UIScrollList>().GetItem(index).transform.GetChild(0).GetComponent<StoreFrontItem>();
    }

    [Fact]
    public void TheStoreShowsAGroupsReadyItemsSwitchesGroupsScrollsAndRefreshes()
    {
        Transform view = OpenStore();
        // The default group lists the weapons and then the scope. Pressing armor shows its two
        // items, and pressing the same group again must keep the same item objects.
        Assert.Equal(new[] { "PISTOL", "ASSAULT RIFLE", "SNIPER RIFLE", "GAUSS GUN", "SCOPE" }, Shown(view));

        view.FindChild("Groups/armor").GetComponent<UIButton>().Press();
        Assert.Equal(new[] { "LIGHT ARMOR", "HEAVY ARMOR" }, Shown(view));
        StoreFrontItem heavy = Item(view, 1);
        view.FindChild("Groups/armor").GetComponent<UIButton>().Press();
        Assert.Same(heavy, Item(view, 1));

        view.GetComponentInChildren<SVStoreFrontItemContainer>().ScrollToItem(heavy);
        Assert.Equal(1, view.GetComponentInChildren<UIScrollList>().ScrolledToIndex);

        ((CK2DVStoreFrontItemContainer)Object.FindObjectOfType(typeof(CK2DVStoreFrontItemContainer))).UpdateGroup();
        Run(1);
        Assert.Equal(new[] { "LIGHT ARMOR", "HEAVY ARMOR" }, Shown(view));
        Assert.True(heavy == null);
    }

    private static float[] Scales(Transform view)
    {
        Transform groups = view.FindChild("Groups");
        float[] scales = new float[groups.childCount];
        for (int i = 0; i < scales.Length; i++)
        {
            scales[i] = groups.GetChild(i).localScale.x;
        }
        return scales;
    }

    [Fact]
    public void FoldingStartsWithTheLastButtonUnfoldingWithTheFirstAndButtonsInMotionTurnBackAtOnce()
    {
        Transform view = OpenStore();
        ComboStoreFrontGroupContainer combo = view.GetComponentInChildren<ComboStoreFrontGroupContainer>();

        // Folding starts with the last of the five buttons. By frame 8 the second is shrinking
        // while the first is still whole; the first starts on frame 9, and all are flat by frame
        // 29.
        combo.FoldButtons();
        Run(1);
        Assert.Equal(new[] { 1f, 1f, 1f, 1f }, Scales(view)[..4]);
        Assert.True(Scales(view)[4] < 1f);
        Run(7);
        Assert.Equal(1f, Scales(view)[0]);
        Assert.True(Scales(view)[1] < 1f);
        Run(1);
        Assert.True(Scales(view)[0] < 1f);
        Run(20);
        Assert.Equal(new[] { 0f, 0f, 0f, 0f, 0f }, Scales(view));

        // Unfolding starts with the first button, and all five are full size after 31 frames.
        combo.UnfoldButtons();
        Run(1);
        Assert.True(Scales(view)[0] > 0f);
        Assert.Equal(new[] { 0f, 0f, 0f, 0f }, Scales(view)[1..]);
        Run(30);
        Assert.Equal(new[] { 1f, 1f, 1f, 1f, 1f }, Scales(view));

        // Three frames into a fold, unfolding must make the last button grow again on the next
        // frame instead of finishing its fold.
        combo.FoldButtons();
        Run(3);
        float folding = Scales(view)[4];
        combo.UnfoldButtons();
        Run(1);
        Assert.True(Scales(view)[4] > folding);
    }
}
