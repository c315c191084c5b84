/*
 * Removes the BootPopup object and, after 0.1 seconds, calls Boot.OnLoadComplete without starting
 * a content update.
 */
using Zenmetor.Localization;
using UnityEngine;

public class BootEditor : MonoBehaviour
{
	private Boot _boot;

	void Awake()
	{
		_boot = gameObject.GetComponent<Boot>();

		// Removing unused popup from Editor UI
		GameObject popup = GameObject.Find("BootPopup");
		DestroyImmediate(popup);
		popup = null;

		// Invoke finds the method by its name string, so LoadComplete must keep that name.
		Invoke("LoadComplete", 0.1f);
	}

	private void LoadComplete()
	{
		_boot.OnLoadComplete();
	}
}
