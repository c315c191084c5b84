using System.Collections.Generic;

/// <summary>
/// A shop group: references to items by id. rawItemRefs holds every reference as configured (null
/// when the group has none); itemRefs the visible ones, worked out on each read.
/// </summary>
public class ShopConfigGroup
{
    public string id = string.Empty;

    /// <summary>Null or true: the group is listed in ShopConfig.groups.</summary>
    public bool? visible;

    public List<Reference> rawItemRefs;

    public List<Reference> itemRefs
    {
        get
        {
            if (rawItemRefs == null)
            {
                return null;
            }

            return rawItemRefs.FindAll(x => x.visible != false);
        }
    }

    public class Reference
    {
        public ShopConfigItem item;

        /// <summary>Null counts as visible.</summary>
        public bool? visible { get; set; }
    }
}
