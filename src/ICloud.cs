/*
 * Synchronises save files with a cloud file service. Support is decided once, at construction,
 * from whether play services are supported on the device. Save flushes cached storage, reads the
 * local file under persistentDataPath and uploads it to the matching cloud path. Load finds the
 * file in the cloud and downloads it, under a 30-second timer that only advances when Update is
 * called. Only one Save or Load runs at a time; a rejected call answers its callback at once with
 * failure.
 */
using System.IO;
using UnityEngine;

public class ICloud
{
	public delegate void OnSaveCompleteDelegate(string filename, bool success);
	public delegate void OnLoadCompleteDelegate(string filename, byte[] data);
	public delegate void OnRemoteFileFindCompleteDelegate(string filename, string remotePath, bool success);

	// PRIVATE FIELDS
	private bool _isSynchronizationInProgress = false;
	private OnSaveCompleteDelegate _onSaveCompleteDelegate = null;
	private OnLoadCompleteDelegate _onLoadCompleteDelegate = null;
	private OnRemoteFileFindCompleteDelegate _onRemoteFileFindCompleteDelegate = null;

	private string _localFindFilename = string.Empty;
	/// <summary>
	/// Shared by Save and Load, which may both use it because the sync flag lets only one of them
	/// run at a time.
	/// </summary>
	private string _localSaveFilename = string.Empty;

	/// <summary>
	/// Non-null only while a Load is waiting; Update ticks it.
	/// </summary>
	private ManualTimer _loadTimer = null;
	private const float MAX_LOAD_TIME = 30.0f; //sec

	public bool IsSupported { get; private set; }
	public bool IsAvailable
	{
		get
		{
			return true;
		}
	}
	public ICloud()
	{
		CheckICloudAvailableAndSupported();
	}

	private void CheckICloudAvailableAndSupported() 
	{
		IsSupported = Zenmetor.Plugins.ASocial.PlayGameServices.IsPlayServicesSupportedOnDevice();
	}

	private void OnLocalFileLoadComplete(FileData result)
	{
		// A missing local file skips the upload; OnSaveComplete then reports failure because Data
		// is null.
		bool filepresent = result.Data != null;
		Debug.Log("ICloud.OnLocalFileLoadComplete " + (filepresent));
		if (filepresent)
		{
			string cloudPath = GetCloudPath(_localSaveFilename);
			FileManager.SaveFile(cloudPath, result.Data, OnSaveComplete);
		}
		else
		{
			OnSaveComplete(result);
		}
	}

	private void OnSaveComplete(FileData result)
	{
		var success = result.Data != null;
		Debug.Log("ICloud.OnSaveComplete " + (success));

		if (_onSaveCompleteDelegate != null)
		{
			_onSaveCompleteDelegate(_localSaveFilename, success);
		}

		_onSaveCompleteDelegate = null;
		_isSynchronizationInProgress = false;
	}

	private string GetAutoSavePath(string filename)
	{
		var path = Path.Combine(Application.persistentDataPath, filename);
		return path;
	}

	private string GetCloudPath(string filename)
	{
		var localpath = GetAutoSavePath(filename);
		// The cloud path is built from the full local path, which keeps local and cloud names
		// paired.
		var path = FileManager.ConvertLocalPathToCloudPath(localpath);
		return path;
	}

	private void OnFindRemoteFileComplete(FileData result)
	{
		string remotePath = string.Empty;
		if (result.Exists)
		{
			remotePath = result.Path;
		}
		if (_onRemoteFileFindCompleteDelegate != null)
		{
			_onRemoteFileFindCompleteDelegate(_localFindFilename, remotePath, result.Exists);
		}
	}
	
	private void OnLoadComplete(FileData result)
	{

		bool success = result != null && result.Data != null;
		Debug.Log("ICloud.OnSaveFileFindComplete " + (success));
		if (_onLoadCompleteDelegate != null)	
		{
			// On timeout, result is null and the callback gets null data.
			_onLoadCompleteDelegate(_localSaveFilename, result != null ? result.Data : null);
		}
		_isSynchronizationInProgress = false;
		_onLoadCompleteDelegate = null;
		// Dropping the timer reference stops Update from ticking it, so a finished load cannot
		// later raise a timeout.
		_loadTimer = null;
	}

	private void OnLoadTimerFinished()
	{
		// Cleared before OnLoadComplete runs, which clears it again along with the callback and
		// the sync flag.
		_loadTimer = null;

		// Timeout
		OnLoadComplete(null);
	}
	
	private void OnSaveFileFindComplete(FileData result)
	{
		Debug.Log("ICloud.OnSaveFileFindComplete " + result.Exists);

		if (result.Exists)
		{
			FileManager.LoadFile(result.Path, OnLoadComplete);
		}
		else
		{
			OnLoadComplete(result);
		}
	}

	public void Load(string filename, OnLoadCompleteDelegate callback)
	{
		if ((!IsSupported) || (!IsAvailable) || (_isSynchronizationInProgress) || (!Utils.IsNetworkReachable()))
		{
			if (callback != null)
			{
				callback(filename, null);
			}
			return;
		}

		Debug.Log("ICloud.Load ");
		// start synchronization by receiving file load from current platforms cloud storage
		_isSynchronizationInProgress = true;
		_onLoadCompleteDelegate = callback;
		_localSaveFilename = filename;

		_loadTimer = new ManualTimer();
		_loadTimer.OnTimerFinished = OnLoadTimerFinished;
		// The timer does not advance by itself; the owner must call Update each frame for the
		// timeout to fire.
		_loadTimer.Start(MAX_LOAD_TIME);

		FileManager.FindFilePathInCloud(_localSaveFilename, OnSaveFileFindComplete);
	}
	
	public void Save(string filename, OnSaveCompleteDelegate callback)
	{
		if ((!IsSupported) || (!IsAvailable) || (_isSynchronizationInProgress) || (!Utils.IsNetworkReachable()))
		{
			if (callback != null)
			{
				callback(filename, false);
			}
			return;
		}

		Debug.Log("ICloud.Save - start");
		// Pending cached writes are flushed first, so the file read next includes settings still
		// held in the cache.
		StorageManagerCached.Flush();
		
		// start synchronization by sending file to current platforms cloud storage if local file present.
		_isSynchronizationInProgress = true;
		_onSaveCompleteDelegate = callback;

		_localSaveFilename = filename;

		var path = GetAutoSavePath(_localSaveFilename);
		FileManager.LoadFile(path, OnLocalFileLoadComplete);
    }
	
	public void CheckForRemoteFileExists(string filename, OnRemoteFileFindCompleteDelegate callback)
	{
		// Unlike Load and Save, this check ignores the sync flag, and a second call replaces the
		// pending callback.
		if ((!IsSupported) || (!IsAvailable) || (!Utils.IsNetworkReachable()))	
		{
			if (callback != null)
            {
                // This path passes null for remotePath, whereas a completed search that finds
                // nothing passes an empty string.
                callback(filename, null, false);
            }
            return;
		}
	
		_localFindFilename = filename;
		_onRemoteFileFindCompleteDelegate = callback;
		FileManager.FindFilePathInCloud(filename, OnFindRemoteFileComplete);
	}

	public void Update()
	{
		if (_loadTimer != null)
        {
			// Time.deltaTime is scaled game time, so the timeout stretches if time scale is
			// lowered.
			_loadTimer.Update(Time.deltaTime);
        }
    }
}
