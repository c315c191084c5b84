/*
 * Loads all sequences from the named config, replacing any loaded before, and counts how many
 * consecutive waves starting at 1 have sequences. Sequences can be looked up by name, returning
 * the first match, or by wave.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class ScriptSequenceManager : MonoBehaviour 
{
    private int _wavesCount;
    private readonly List<ScriptSequence> _sequences = new List<ScriptSequence>();

    public void LoadFromConfig(string configFilename)
    {
        Reset();
        
        XmlDocument map = Utils.LoadXMLConfigFromAssetBundleAsXML(configFilename);
        XmlNode root = map["sequences"];
        XmlNodeList nodes = root.SelectNodes("sequence");
        foreach(XmlNode node in nodes)
        {
            _sequences.Add(ScriptSequence.FromXmlNode(node));
        }

        CheckWaves();
    }

    public ScriptSequence SequenceByName(string sequenceName)
    {
        return _sequences.Find(s => s.Name != null && s.Name.Equals(sequenceName));
    }

    public int WavesCount
    {
        get
        {
            return _wavesCount;
        }
    }

    public List<ScriptSequence> SequencesByWave(int wave)
    {
        return _sequences.FindAll(s => s.Wave == wave);
    }

    void Reset()
    {
        _sequences.Clear();
        _wavesCount = 0;
    }

    /// <summary>
    /// Counting stops at the first wave with no sequence. Example: sequences for waves 1, 2 and 4
    /// give a count of 2.
    /// </summary>
    void CheckWaves()
    {
        _wavesCount = 0;
        while(SequencesByWave(_wavesCount + 1).Count > 0)
        {
            _wavesCount++;
        }
    }
}
