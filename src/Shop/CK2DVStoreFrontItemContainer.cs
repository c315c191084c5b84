/// <summary>
/// The store's item list; UpdateGroup rebuilds the shown group after purchases.
/// </summary>
public class CK2DVStoreFrontItemContainer : SVStoreFrontItemContainer
{
    public ShopConfigGroup CurGroup
    {
        get
        {
            return GetShopConfigGroup();
        }
    }

    public void UpdateGroup()
    {
        ShopConfigGroup group = CurGroup;
        if (group == null)
        {
            return;
        }

        // ShowGroup skips the group already shown, so an empty group is shown in between.
        ShowGroup(new ShopConfigGroup());
        ShowGroup(group);
    }
}
