/*
 * Keeps per-channel volumes that move linearly toward their targets each frame. Each step uses the
 * unscaled delta from Singleton.RealTime when it exists, and Time.deltaTime otherwise. SetMusic
 * records the target and a speed so that the gap closes in fadeTime.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Music channels; each fades to the volume last set over the given time (unscaled).
/// </summary>
public class Music : MonoBehaviour
{
    private class Channel
    {
        public float volume;
        public float target;
        public float speed;
    }

    private readonly Dictionary<int, Channel> _channels = new Dictionary<int, Channel>();

    public void SetMusic(int channel, float volume, float fadeTime)
    {
        Channel c;
        if (!_channels.TryGetValue(channel, out c))
        {
            c = new Channel();
            _channels[channel] = c;
        }
        c.target = volume;
        if (fadeTime > 0f)
        {
            // The speed is the gap divided by the fade time; going from 0.2 to 1.0 over 2 s gives
            // 0.4 per second.
            c.speed = System.Math.Abs(volume - c.volume) / fadeTime;
        }
        else
        {
            // A zero or negative fade time sets the volume straight to the target.
            c.volume = volume;
        }
        Debug.Log("Music: channel " + channel + " to volume " + volume.ToString(CultureInfo.InvariantCulture)
            + " over " + fadeTime.ToString(CultureInfo.InvariantCulture) + " s");
    }

    private void Update()
    {
        float dt = Singleton.Created ? Singleton.RealTime.Delta : Time.deltaTime;
        foreach (KeyValuePair<int, Channel> pair in _channels)
        {
            Channel c = pair.Value;
            if (c.volume == c.target)
            {
                continue;
            }
            float step = c.speed * dt;
            // When the remaining gap fits within one step, the volume snaps to the target, so it
            // never overshoots.
            if (System.Math.Abs(c.target - c.volume) <= step)
            {
                c.volume = c.target;
                Debug.Log("Music: channel " + pair.Key + " at volume " + c.volume.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                c.volume += c.target > c.volume ? step : -step;
            }
        }
    }
}
