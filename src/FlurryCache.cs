/*
 * Queues analytics events and forwards them one at a time to CFlurry.LogEvent. Callers enqueue
 * through the static LogEvent, and one persistent object created by Init runs a coroutine that
 * dequeues at most one event every half second, but only while a static send flag allows it.
 * Update recomputes that flag every frame from mission, tutorial and objective state, so events
 * wait while a mission is in play. Flush ignores the flag and sends everything queued at once.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class FlurryCache : MonoBehaviour
{
	#region Private members

	private struct CacheData
	{
		public string id;
		public Dictionary<string, object> data;
	}

	private const string FLURRY_CACHE_OBJECT_NAME = "FlurryCache";
	private const float DELAY_BETWEEN_SEND = 0.5f;

	#endregion

	#region Private static members

	/// <summary>
	/// Written only by Update, so nothing is dequeued until the cache object exists and has run at
	/// least one frame.
	/// </summary>
	private static bool _canSendEvents = false;
	private static Queue<CacheData> _cachedEvents = new Queue<CacheData>();

	#endregion

	#region Static functions

	public static void Init()
	{
		// A lookup by name makes Init idempotent, so a second call creates no second object and no
		// second sending coroutine.
		GameObject flurryCacheObject = GameObject.Find(FLURRY_CACHE_OBJECT_NAME);
		if (flurryCacheObject != null)
		{
			return;
		}

		flurryCacheObject = new GameObject(FLURRY_CACHE_OBJECT_NAME);
		flurryCacheObject.AddComponent<FlurryCache>();
		// Keeping the object across scene loads keeps the coroutine alive, so the queue keeps
		// draining after a scene change.
		DontDestroyOnLoad(flurryCacheObject);
	}

	#endregion

	#region Private functions

	private void Start()
	{
		StartCoroutine(SendCachedEvents());
	}

	private void Update()
	{
		// Sending is allowed outside missions, during the tutorial, or inside a mission once its
		// result has been set.
		_canSendEvents = !GUIUtils.IsInMission || Singleton.Tutorial.InProgress
						 || (Singleton.Objective != null && Singleton.Objective.WasMissionResultSetted);
	}

	private IEnumerator SendCachedEvents()
	{
		while (true)
		{
			if (_canSendEvents && _cachedEvents.Count > 0)
			{
				CacheData eventData = _cachedEvents.Dequeue();
				LogEventImmediately(eventData.id, eventData.data);
			}

			// The wait also runs when nothing was sent, which caps sending at two events per
			// second; for example, ten queued events take about five seconds to drain.
			yield return new WaitForSeconds(DELAY_BETWEEN_SEND);
		}
	}

	#endregion

	#region Calls

	/// <summary>
	/// Puts an event to the queue for sending. You must use this method instead of CFlurry.LogEvent.
	/// </summary>
	/// <param name="eventTypeId">The id of the event which you want to send.</param>
	/// <param name="eventParams">Event parameters. Maybe null.</param>
	public static void LogEvent(string eventTypeId, Dictionary<string, object> eventParams)
	{
		CacheData cacheData = new CacheData();
		cacheData.id = eventTypeId;
		cacheData.data = eventParams;

		// Events can be queued before Init runs; they wait until the coroutine starts and the flag
		// is set.
		_cachedEvents.Enqueue(cacheData);
	}

	private static void LogEventImmediately(string eventTypeId, Dictionary<string, object> eventParams)
	{
		CFlurry.LogEvent(eventTypeId, eventParams);
	}

	/// <summary>
	/// Sends all events immediately.
	/// </summary>
	public static void Flush()
	{
		foreach (var cacheData in _cachedEvents)
		{
			LogEventImmediately(cacheData.id, cacheData.data);
		}

		// The queue is cleared only after the loop because a Queue cannot be modified while it is
		// being enumerated.
		_cachedEvents.Clear();
	}

	#endregion
}
