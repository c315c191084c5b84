using UnityEngine;

/// <summary>
/// Plays a sound given by its asset path, e.g. "Assets/Sounds/Player/level_up.wav".
/// </summary>
public class GlobalSound : MonoBehaviour
{
    public static GlobalSound Create()
    {
        return new GameObject("GlobalSound").AddComponent<GlobalSound>();
    }

    public void Play(string assetPath)
    {
        AudioClip clip = Zenmetor.AssetBundles.AssetBundles.Load(assetPath) as AudioClip;
        if (clip == null)
        {
            Debug.Log("GlobalSound: no sound at " + assetPath);
            return;
        }
        Singleton.Sound.Play(clip);
    }
}
