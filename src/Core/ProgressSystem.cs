using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Player levels: the XP each level needs, from the CommonConfigs config (levels/level @xp, level 1
/// first).
/// </summary>
public class ProgressSystem : MonoBehaviour
{
    private readonly List<int> _levelsXP = new List<int>();

    private void Awake()
    {
        XmlDocument doc = Utils.LoadDynamicContentXmlDocument(CommonConfig.CONFIG_NAME);
        foreach (XmlNode node in doc.SelectNodes("commonConfigs/levels/level"))
        {
            _levelsXP.Add(XmlHelper.GetIntAttribute(node, "xp"));
        }
    }

    /// <summary>
    /// The highest level whose XP is reached; 1 below that.
    /// </summary>
    public int GetLevelForXP(int xp)
    {
        int level = 1;
        for (int i = 0; i < _levelsXP.Count; i++)
        {
            if (_levelsXP[i] <= xp)
            {
                level = i + 1;
            }
        }
        return level;
    }

    public int GetLevelCount()
    {
        return _levelsXP.Count;
    }
}
