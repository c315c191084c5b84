using UnityEngine;

/// <summary>
/// Counts down the one-time (free gift) offer window, DynamicConfig.FreeGiftOfferTime hours of play
/// time; the seconds left are saved when the game is paused and stand still until it resumes.
/// </summary>
public class OneTimeOffers : MonoBehaviour
{
    private const string TIME_LEFT_KEY = "OneTimeOffers.TimeLeft";

    private float _timeLeft;
    private bool _paused;

    public static OneTimeOffers Create(Transform parent)
    {
        GameObject go = new GameObject("OneTimeOffers");
        go.transform.parent = parent;
        return go.AddComponent<OneTimeOffers>();
    }

    private void Awake()
    {
        _timeLeft = StorageHelper.ReadInt(TIME_LEFT_KEY, DynamicConfig.FreeGiftOfferTime * 3600);
    }

    private void Update()
    {
        if (!_paused && _timeLeft > 0f)
        {
            _timeLeft = Mathf.Max(_timeLeft - Time.deltaTime, 0f);
        }
    }

    public void OnPause(bool paused)
    {
        _paused = paused;
        if (paused)
        {
            StorageManagerCached.WriteCached(TIME_LEFT_KEY, Mathf.RoundToInt(_timeLeft));
        }
    }
}
