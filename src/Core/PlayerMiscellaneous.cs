using System.Collections.Generic;
using System.Xml;

public partial class Player
{
    /// <summary>
    /// One T per child element named childName, each initialised from its node.
    /// </summary>
    public List<T> ParseMiscellaneous<T>(XmlNode parent, string childName) where T : Player.IInfo, new()
    {
        List<T> list = new List<T>();
        foreach (XmlNode node in parent.SelectNodes(childName))
        {
            T info = new T();
            info.Init(node);
            list.Add(info);
        }
        return list;
    }
}
