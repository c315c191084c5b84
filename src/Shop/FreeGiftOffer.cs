/// <summary>
/// Free gift offer data: the rewards DynamicConfig lists.
/// </summary>
public class FreeGiftOffer
{
    /// <summary>
    /// A reward: the store item id and its (translated) name and bottom text.
    /// </summary>
    public class RewardedItem
    {
        public string inStoreId;
        public string localizationNameId;
        public string localizationBottomTextId;

        public RewardedItem(string inStoreId, string localizationNameId, string localizationBottomTextId)
        {
            this.inStoreId = inStoreId;
            this.localizationNameId = localizationNameId;
            this.localizationBottomTextId = localizationBottomTextId;
        }
    }
}
