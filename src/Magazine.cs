/*
 * Read-only magazine description, parsed from one XML node in the constructor. The field
 * initializers are always overwritten there.
 */
using System.Xml;

public class Magazine
{
    private int _id;
    private string _dummyName = string.Empty;
    private int _capacity;
    private string _price = "0";

    public Magazine(XmlNode node)
    {
        // id, model, capacity, price, nameId and shortNameId are read directly. A missing one
        // makes the indexer return null and throws NullReferenceException. A non-integer id or
        // capacity throws FormatException from int.Parse.
        _id = int.Parse(node.Attributes["id"].Value);
        _dummyName = node.Attributes["model"].Value;
        _capacity = int.Parse(node.Attributes["capacity"].Value);
        // The price stays an unparsed string.
        _price = node.Attributes["price"].Value;
        NameId = node.Attributes["nameId"].Value;
        ShortNameId = node.Attributes["shortNameId"].Value;
        // The remaining attributes are read through XmlHelper.
        FullPrefab = XmlHelper.GetStringAttribute(node, "fullPrefab");
        StorePrefab = XmlHelper.GetStringAttribute(node, "storePrefab");
        SmallPrefab = XmlHelper.GetStringAttribute(node, "smallPrefab");
        Power = XmlHelper.GetIntAttribute(node, "power");
        CapacityParam = XmlHelper.GetStringAttribute(node, "capacityStore");
    }

    public int Id
    {
        get { return _id; }
    }

    public string DummyName
    {
        get { return _dummyName; }
    }

    public int Power
    {
        get; private set;
    }

    public int Capacity
    {
        get { return _capacity; }
    }
    
    public string CapacityParam
    {
        get; private set;
    }

    public string Price
    {
        get { return _price; }
    }

    public string NameId
    {
        get; private set;
    }

    public string ShortNameId
    {
        get; private set;
    }

    public string FullPrefab
    {
        get; private set;
    }

    public string StorePrefab
    {
        get; private set;
    }

    public string SmallPrefab
    {
        get; private set;
    }
}
