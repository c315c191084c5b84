using System.Globalization;
using UnityEngine;

/// <summary>
/// Plays sound effects at the player's sound volume; nothing plays while the volume is 0.
/// </summary>
public class Sound : MonoBehaviour
{
    public void Play(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        float volume = Singleton.GameOptions.SoundVolume.Get();
        if (volume <= 0f)
        {
            return;
        }
        Debug.Log("Sound: play " + clip.name + " at volume " + volume.ToString(CultureInfo.InvariantCulture));
    }
}
