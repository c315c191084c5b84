/*
 * Reads three float values under the commonConfigs root, preferring the downloaded copy of the
 * config, and exposes them read-only. They are set only in Awake, so reads before Awake give 0.
 */
using System.Xml;
using UnityEngine;

/// <summary>
/// Common game values from the CommonConfigs config, read in Awake.
/// </summary>
public class CommonConfig : MonoBehaviour
{
    /// <summary>
    /// ProgressSystem loads the same document through this name.
    /// </summary>
    public const string CONFIG_NAME = "CommonConfigs";

    public float SoundQuietMultiplier { get; private set; }
    public float SoundQuietFadeTime { get; private set; }
    public float PlayerGrenadeDelay { get; private set; }

    private void Awake()
    {
        XmlNode root = Utils.LoadDynamicContentXmlDocument(CONFIG_NAME)["commonConfigs"];
        SoundQuietMultiplier = XmlHelper.GetFloatValue(root, "soundQuietMultiplier");
        SoundQuietFadeTime = XmlHelper.GetFloatValue(root, "soundQuietFadeTime");
        PlayerGrenadeDelay = XmlHelper.GetFloatValue(root, "playerGrenadeDelay");
    }
}
