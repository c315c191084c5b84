/*
 * Receives string callbacks for in-app purchases, routes them, and persists across scene loads.
 * Completing a purchase first removes the one-time "Support_Kit" product and refreshes the store
 * container. It then either hands control to a pending callbackHandler or finds the matching
 * CurrencyShopItem in the shop config and delivers it. The handler is one-shot: it is cleared
 * after use, on cancel and on failure. In debug mode an on-screen panel offers buttons to inspect
 * and reset the special products.
 */
using UnityEngine;

public class AndroidReceiver : MonoBehaviour
{
	private CK2DVStoreFrontItemContainer ck2DVStoreFrontItemContainer;
	
	/// <summary>
	/// Set by callers before a purchase; each invocation sets it back to null.
	/// </summary>
	public System.Action<string> callbackHandler = null;
	
	void Start()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// Caption for the test button, set from the TestMethods reply.
	/// </summary>
	private string label = string.Empty;
	
	void OnGUI()
	{
		if (!Debuger.isDebugMode) return;
		
		if (GUI.Button(new Rect(0, 60, 100, 30), "GetSoftValue"))
		{
			Debug.Log("amount is: " + Singleton.Player.SpecialSoftCurrencyProduct);
		}
		
		if (GUI.Button(new Rect(0, 90, 100, 30), "GetHardValue"))
		{
			Debug.Log("amount is: " + Singleton.Player.SpecialHardCurrencyProduct);
		}
		
		if (GUI.Button(new Rect(0, 120, 100, 30), "SetValue"))
		{
			if(ck2DVStoreFrontItemContainer == null)
			{
				ck2DVStoreFrontItemContainer = FindObjectOfType(typeof(CK2DVStoreFrontItemContainer)) as CK2DVStoreFrontItemContainer;
			}
	
			Singleton.Player.RemoveSpcialSoftProduct();
			ck2DVStoreFrontItemContainer.UpdateGroup();
		}
		
		if (GUI.Button(new Rect(0, 150, 100, 30), label))
		{
			CallAndroidUtil.CallAndroid ("TestMethods", string.Empty);
		}
		
		if (GUI.Button(new Rect(0, 180, 100, 30), "SetValuetoSupportKit"))
		{
			if(ck2DVStoreFrontItemContainer == null)
			{
				ck2DVStoreFrontItemContainer = FindObjectOfType(typeof(CK2DVStoreFrontItemContainer)) as CK2DVStoreFrontItemContainer;
			}
	
			Singleton.Player.RemoveSupportKitProduct();
			ck2DVStoreFrontItemContainer.UpdateGroup();
		}
	}

	public void RemoveOncePurchaseItem(string callbackParams)
	{
		if(callbackParams == "Support_Kit")
		{
			// The lookup is cached in the field shared with the debug buttons.
			if(ck2DVStoreFrontItemContainer == null)
			{
				ck2DVStoreFrontItemContainer = FindObjectOfType(typeof(CK2DVStoreFrontItemContainer)) as CK2DVStoreFrontItemContainer;
			}
			
			Singleton.Player.RemoveSupportKitProduct();
			ck2DVStoreFrontItemContainer.UpdateGroup();
		}
	}

	public void ExcuteCallbackHandler(string param)
	{
		if (callbackHandler != null)
		{
			Debug.Log("ExcuteCallback, param is: " + param);
			callbackHandler(param);
			callbackHandler = null;
		}
	}
	
	public void OnPurchaseCompelete (string callbackParams)
	{
		// This runs before the handler check, so the kit is withdrawn even when a handler consumes
		// the event.
		RemoveOncePurchaseItem(callbackParams);
		Debug.Log("callbackParams: " + callbackParams);
		
		if (callbackHandler != null)
		{		
			// A pending handler receives an empty string, and the shop-config delivery below is
			// skipped.
			callbackHandler(string.Empty);
			callbackHandler = null;
			return;
		}
		
		// obtain product id
		string id = callbackParams;
		CurrencyShopItem item = null;
		ShopConfig config = Singleton.Instance.shopConfig;
		foreach (ShopConfigItem shop_item in config.items)
		{
			// The cast skips non-currency items, and the first productId match wins.
			CurrencyShopItem currency_item = shop_item as CurrencyShopItem;
			if (currency_item != null && currency_item.productId.Equals(id))
			{
				item = currency_item;
				break;
			}
		}
		
		// deliver
		if (item == null)
		{
			Debug.LogError("BuyCompleteCallback: Unrecognized product id: " + id + ". Currency couldn't be added.");
			return;
		}
		item.Deliver();
	}
	
	public void OnPurchaseCancel (string callbackParams)
	{
		callbackHandler = null;
	}
	
	public void OnPurchaseFailure (string callbackParams)
	{
		callbackHandler = null;
	}
	
	public void TestMethods (string callbackParams)
	{
		label = callbackParams;
	}
}
