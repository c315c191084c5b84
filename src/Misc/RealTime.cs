using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Frame time that ignores Time.timeScale (reactix slow motion, pause).
/// </summary>
public class RealTime : MonoBehaviour
{
    private readonly Stopwatch _watch = Stopwatch.StartNew();
    private float _measured;

    public static RealTime Create()
    {
        return new GameObject("RealTime").AddComponent<RealTime>();
    }

    /// <summary>
    /// The unscaled duration of the last frame, in seconds.
    /// </summary>
    public float Delta
    {
        get
        {
            if (Time.timeScale > 0f)
            {
                return Time.deltaTime / Time.timeScale;
            }
            return _measured;
        }
    }

    private void Update()
    {
        _measured = (float)_watch.Elapsed.TotalSeconds;
        _watch.Reset();
        _watch.Start();
    }

    private void OnApplicationPause(bool pause)
    {
        // Time spent in the background is not a frame.
        _watch.Reset();
        _watch.Start();
    }
}
