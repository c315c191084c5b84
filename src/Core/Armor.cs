/*
 * Reads an armor's fixed values from its config node once. The uses count is not kept on the
 * object; it is read and written through Singleton.Player under Id, so every Armor with the same
 * id sees the same count. AddCount and SetCount both end in the player's SetArmorsCount.
 */
using System.Xml;

/// <summary>
/// An armor from the Weapons config. Its uses count lives on the player under Id.
/// </summary>
public class Armor
{
    public Armor(XmlNode node)
    {
        Id = XmlHelper.GetStringAttribute(node, "id");
        NameId = XmlHelper.GetStringAttribute(node, "nameId");
        FullPrefab = XmlHelper.GetStringAttribute(node, "fullPrefab");
        ReducedPrefab = XmlHelper.GetStringAttribute(node, "reducedPrefab");
        StorePrefab = XmlHelper.GetStringAttribute(node, "storePrefab");
        MaxUsesCount = XmlHelper.GetIntAttribute(node, "usesCount");
        Resist = XmlHelper.GetFloatAttribute(node, "resist");
    }

    public string Id { get; private set; }
    public string NameId { get; private set; }
    public string FullPrefab { get; private set; }
    public string ReducedPrefab { get; private set; }
    public string StorePrefab { get; private set; }
    public int MaxUsesCount { get; private set; }
    public float Resist { get; private set; }

    public int UsesCount
    {
        get { return Singleton.Player.GetArmorUsesCount(Id); }
    }

    /// <summary>
    /// Uses left over the maximum: 3 of 5 gives 0.6.
    /// </summary>
    public float Durability
    {
        // Multiplying by 1f forces float division, so 3 uses of 5 give 0.6 and not the integer 0.
        get { return UsesCount * 1f / MaxUsesCount; }
    }

    public void AddCount(int delta)
    {
        // The current count is read through the player first, so a delta of -1 on 3 stores 2.
        SetCount(UsesCount + delta);
    }

    public void SetCount(int count)
    {
        Singleton.Player.SetArmorsCount(Id, count);
    }
}
