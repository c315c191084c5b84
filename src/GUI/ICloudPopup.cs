/*
 * Builds a popup whose buttons upload the local save file to the cloud or fetch it back, with each
 * outcome reported in the status text. ICloud answers through OnSaved and OnLoaded, and Update
 * pumps it every frame while the popup exists. A successful load overwrites the local save file
 * and reloads the cached storage. It then offers an OK popup that runs MainReset.
 */
using System.IO;
using UnityEngine;
using Zenmetor.Localization;

/// <summary>
/// The cloud save popup of the hub: "SaveButton" uploads the save file, "LoadButton" brings it
/// back (then the game restarts from it); "Status" tells the result. It drives ICloud's timer.
/// </summary>
public class ICloudPopup : MonoBehaviour
{
    private const string SAVE_FILE = "save";

    private ICloud _cloud;
    private SpriteText _status;

    public static void OnICloudIconTapped(Transform parent)
    {
        GameObject content = new GameObject("ICloudPopup");
        content.AddComponent<ICloudPopup>();
        PopupWindow window = PopupsManager.CreatePopupWindow(Strings.GetString("iCloud"), content);
        window.transform.parent = parent;
    }

    private void Awake()
    {
        _cloud = new ICloud();
        _status = Popup.MakeText(transform, "Status");
        Popup.MakeButton(transform, "SaveButton", Strings.GetString("SAVE"), OnSaveTapped);
        Popup.MakeButton(transform, "LoadButton", Strings.GetString("LOAD"), OnLoadTapped);
    }

    private void Update()
    {
        _cloud.Update();
    }

    private void OnSaveTapped()
    {
        _status.Text = Strings.GetString("SAVING...");
        _cloud.Save(SAVE_FILE, OnSaved);
    }

    private void OnSaved(string filename, bool success)
    {
        _status.Text = Strings.GetString(success ? "iCloudSaveSuccess(text)" : "iCloudSaveFailed(text)");
    }

    private void OnLoadTapped()
    {
        _status.Text = Strings.GetString("LOADING...");
        _cloud.Load(SAVE_FILE, OnLoaded);
    }

    private void OnLoaded(string filename, byte[] data)
    {
        // A null payload counts as a failed load, and the local save is left untouched.
        if (data == null)
        {
            _status.Text = Strings.GetString("iCloudLoadFailed(text)");
            return;
        }
        // The payload replaces the save file in the app's files folder. The cached storage is
        // reloaded afterwards so it reflects the file just written.
        string path = Path.Combine(AJavaTools.GameInfo.GetFilesPath(), SAVE_FILE);
        StorageManager.WriteToLocation(path, path, data);
        StorageManagerCached.Reload();
        _status.Text = Strings.GetString("iCloudLoadSuccess(text)");
        PopupsManager.CreateOKPopupWindow(Strings.GetString("iCloudLoadSuccess(title)"), Strings.GetString("iCloudLoadSuccess(text)"), Singleton.Instance.MainReset, false);
    }
}
