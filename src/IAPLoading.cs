/*
 * Drives the in-app purchase UI around the Zenmetor purchase plugin. It shows a loading icon, a
 * product-list request popup or a transaction popup, and records which one is active in State.
 * Update closes the first two on the next frame and runs the stored callback. Plugin events
 * subscribed in the constructor deliver pending purchases to shop config items and confirm their
 * receipts. Failures and cancellations go through HandleError to analytics and an error popup.
 * ShowIAPBuyConfirmation and ConfirmBuy pass the chosen item between them through the static
 * iapItemToBeBought.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IAPLoading : MonoBehaviour {
	
	/// <summary>
	/// Written by ShowIAPBuyConfirmation even when the network check fails, and always cleared by
	/// ConfirmBuy after it reads it.
	/// </summary>
	public static IAPShopConfigItem iapItemToBeBought = null;
	
		/// <summary>
		/// Maps store SKU to its description. It is replaced as a whole on every StoreItemsReceived
		/// event, so readers only see the latest query.
		/// </summary>
		private Dictionary<string,Zenmetor.Plugins.AInAppPurchase.ItemDescription> _itemsRecieved = new Dictionary<string,Zenmetor.Plugins.AInAppPurchase.ItemDescription>();

	public enum IAPsState {
		NONE,
		
		LOADING_ICON,		// active while loading icon displayed
		LOADING_POPUP,		// active while loading popup displayed

		TRANSACTION_POPUP	// active while transaction processed on serverside
	};
	/// <summary>
	/// Update acts only on LOADING_ICON and LOADING_POPUP. TRANSACTION_POPUP stays until a success
	/// dialog or HandleError resets it to NONE.
	/// </summary>
	public IAPsState State;
	
	public PopupWindow PopupWindow { get; private set; }
	
	/// <summary>
	/// Set only by CreateLoadingIcon, but Update invokes it for LOADING_POPUP as well, so that path
	/// runs whatever callback was last stored.
	/// </summary>
	private System.Action _onLoad;
	private GameObject _loadingIcon;
	private IAPShopConfigItem _currentItem;
	/// <summary>
	/// Raised by OnPurchaseInitiated, read by SendPlayHavenTracking to add VGP tracking, and
	/// cleared by ProcessPlayHavenTracking after each tracked result.
	/// </summary>
	private bool _isVGP;


	public IAPLoading()
	{
		State = IAPsState.NONE;		
		PopupWindow = null;
		
		// Handlers attach to static plugin events, so every instance receives every purchase event
		// until OnDestroy detaches it.
		Zenmetor.Plugins.AInAppPurchase.AInAppPurchase.PurchasePending += HandlePurchasePending;
		Zenmetor.Plugins.AInAppPurchase.AInAppPurchase.PurchaseFailed += HandlePurchaseFailed;
		Zenmetor.Plugins.AInAppPurchase.AInAppPurchase.PurchaseCancelled += HandlePurchaseCancelled;
		Zenmetor.Plugins.AInAppPurchase.AInAppPurchase.StoreItemsReceived += HandleStoreItemsReceived;		
	}
	
	// Goes with the Singleton at the boot scene's reload, so the next one's handlers are the only ones.
	private void OnDestroy()
	{
		Zenmetor.Plugins.AInAppPurchase.AInAppPurchase.PurchasePending -= HandlePurchasePending;
		Zenmetor.Plugins.AInAppPurchase.AInAppPurchase.PurchaseFailed -= HandlePurchaseFailed;
		Zenmetor.Plugins.AInAppPurchase.AInAppPurchase.PurchaseCancelled -= HandlePurchaseCancelled;
		Zenmetor.Plugins.AInAppPurchase.AInAppPurchase.StoreItemsReceived -= HandleStoreItemsReceived;
	}
	
	private bool WasProductListReceived()
	{
		// A non-null product list, even an empty one, counts as received and makes
		// CreateRequestDialog do nothing.
		return ICInAppPurchase.GetInstance().GetAvailableProducts() != null;
	}
	
	public void CreateNoNetworkDialog(System.Action onClose) {
		// Any existing popup and icon are cleared first, so only the no-network popup is left on
		// screen.
		RemovePopup();
		RemoveIcon();
		
		PopupWindow = GUIUtils.CreateNoNetworkPopup();
		PopupWindow.RemoveCurrency();
		if (onClose != null)
			PopupWindow.AddOnCloseDelegate(onClose);
	}
	
	private void RemovePopup() {
		if (PopupWindow != null)
			PopupWindow.Close();
	}
	
	public void RemoveIcon() {
		if (_loadingIcon != null) {
			Destroy(_loadingIcon);
			_loadingIcon = null;
		}
	}
	
	public void CreateLoadingIcon(System.Action onLoad) {
		// With no network, no icon is made, State stays unchanged and onLoad is not stored, so the
		// callback never runs.
		if (!Utils.IsNetworkReachable()) {
			CreateNoNetworkDialog(null);
			return;
		}
		_loadingIcon = Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/Store/InventoryItemLoading.prefab");
		
		_loadingIcon.transform.parent = GameObject.Find("StoreLoadingOffset").transform;
		_loadingIcon.transform.localPosition = Vector3.zero;
			
		// Update sees this state on the next frame, removes the icon and runs onLoad.
		State = IAPsState.LOADING_ICON;
		
		_onLoad = onLoad;
	}
	
	public void CreateRequestDialog(string title, System.Action onCancel) {
		if(WasProductListReceived())
			return;

		// On other builds no popup is made, but State is still set below, so Update runs the
		// pending callback on the next frame.
		if(AJavaTools.Properties.IsBuildGoogle() || AJavaTools.Properties.IsBuildTStore()) {
			if (!Utils.IsNetworkReachable()) {
				CreateNoNetworkDialog(onCancel);
				return;
			}
				
			var PopupPrefab = Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/Store/IAPLoading.prefab");
			var cancelButton = Utils.FindComponent<UIButton>(PopupPrefab, "CancelButton");
			// Cancelling closes the popup before calling onCancel. InsufficientFunds passes its
			// own popup's Close here, so cancelling the load also closes that window.
			GUIUtils.HookButton(cancelButton, () => {
				PopupWindow.Close();
				if (onCancel != null)
					onCancel();
			});
			
			PopupWindow = PopupsManager.CreatePopupWindow(title, PopupPrefab, hasCloseButton: false);
			PopupWindow.RemoveCloseButton();
		}
		
		
		State = IAPsState.LOADING_POPUP;
	}
	
	public void CreateTransactionDialog(IAPShopConfigItem item) {
		// Only Google and TStore builds show a popup or check the network, but every build records
		// the item, and HandlePurchasePending delivers it when the SKU matches.
		if(AJavaTools.Properties.IsBuildGoogle() || AJavaTools.Properties.IsBuildTStore()) {
			if (!Utils.IsNetworkReachable()) {
				CreateNoNetworkDialog(null);
				return;
			}

			PopupWindow = PopupsManager.CreatePopupWindow(
				Zenmetor.Localization.Strings.GetString("LOADING..."), 
				Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/Store/Loading.prefab"), 
				hasCloseButton: false
			);
			PopupWindow.RemoveCloseButton();
		}
		State = IAPsState.TRANSACTION_POPUP;
		_currentItem = item;
	}
	
	private IAPShopConfigItem GetIapShopConfigItem(string productId) {
		// Linear search with case-sensitive Equals that returns the first IAP item whose productId
		// matches exactly, or null when none does.
		var config = Singleton.Instance.shopConfig;
		foreach(var item in config.items) {
			var iap = item as IAPShopConfigItem;
			if ((iap != null) && iap.productId.Equals(productId))
				return iap;
		}
		
		return null;
	}
	
	public static void OnPurchaseInitiated(string productId) {
		IAPLoading iapLoading = Utils.FindObjectOfType<IAPLoading>();
		IAPShopConfigItem iapConfigItem = iapLoading.GetIapShopConfigItem(productId);
		if(iapConfigItem == null) {
			return;
		}
		// Marks the coming purchase so its tracking also sends VGP tracking. The flag is set only
		// when a config item was found.
		iapLoading._isVGP = true;
		BuyEquipEquippedHandler.BuyItem(iapConfigItem);
		Debug.Log (String.Format("IAPLoading.OnPurchaseInitiated( {0} )", productId));
	}

	public void CreateSuccessDialog(CurrencyShopItem item) {
		if (PopupWindow != null)
			PopupWindow.Close();
		State = IAPsState.NONE;
		
		// The amount is truncated to int for display. For example, amount 500 and currency "soft"
		// fill the template as 500 with the "CASH" string.
		int nCurrency = (int)item.amount;
		string message = Zenmetor.Localization.Strings.GetString("YOU SUCCESSFULLY PURCHASED [N] [CURRENCY]");
		message = message.Replace("[N]", nCurrency.ToString());
		bool isSoft = item.currency.Equals("soft");
		message = message.Replace("[CURRENCY]", isSoft ? Zenmetor.Localization.Strings.GetString("CASH") : Zenmetor.Localization.Strings.GetString("IDS_HARD_CURRENCY"));
		
		if (AJavaTools.Properties.IsBuildGoogle() || AJavaTools.Properties.IsBuildTStore()) {
			PopupsManager.CreateOKPopupWindow(Zenmetor.Localization.Strings.GetString("SUCCESS"), message, null, false);
		}
		Analytics.LogIAPCompleted(item, GUIUtils.IsInMission);
		// This also clears _isVGP through ProcessPlayHavenTracking.
		ProcessPlayHavenTracking(item.productId, PlayHaven.PurchaseResolution.Buy);
	}
	
	public void CreateSuccessDialog(DirectShopItem item) {
		if (PopupWindow != null)
			PopupWindow.Close();
		State = IAPsState.NONE;
		
		string message = Zenmetor.Localization.Strings.GetString("YOU SUCCESSFULLY PURCHASED [ITEM]");
		message = message.Replace("[ITEM]", item.Name);		
		GameObject alert = Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/Store/DirectItemPopup.prefab");
		GameObject icon = Utils.LoadAndInstantiateFromAssetBundles(item.FullPrefab);
		
		Utils.FindComponent<SpriteText>(alert, "Message").Text = message;
		// The purchased item's prefab is placed at the alert's Offset so it shows inside the
		// success popup.
		icon.transform.parent = Utils.FindTransform(alert.transform, "Offset");
		icon.transform.localPosition = Vector3.zero; 
		
		if (AJavaTools.Properties.IsBuildGoogle() || AJavaTools.Properties.IsBuildTStore()) {
			PopupsManager.CreateOKPopupWindow(Zenmetor.Localization.Strings.GetString("SUCCESS"), alert, null, false);
		}
		ProcessPlayHavenTracking(item.productId, PlayHaven.PurchaseResolution.Buy);
		RemoveIcon();
	}
	
	private void Update() {
		// Both loading states finish one frame after they are entered.
		switch (State) {
			case IAPsState.LOADING_ICON:
				Debug.Log("removing icon");
				RemoveIcon();
				if (_onLoad != null)
					_onLoad();
				State = IAPsState.NONE;
				break;
			case IAPsState.LOADING_POPUP:
				RemovePopup();
				if (_onLoad != null)
					_onLoad();
				State = IAPsState.NONE;
				break;
		}
	}
	
	private void HandlePurchasePending(object sender, Zenmetor.Plugins.AInAppPurchase.ReceiptReceivedEventArgs e)
    {
		var receipt = e.Receipt;
        string sku = receipt.SKU;
        Zenmetor.Plugins.AInAppPurchase.ItemType type = receipt.Type;

        // Type is tested as a flag, so any type that includes InAppProduct takes this branch.
        if ((type & Zenmetor.Plugins.AInAppPurchase.ItemType.InAppProduct) != 0)
        {
			DirectShopItem directConfigItem = Singleton.ShopConfig.items.Find(t => t.GetType() == typeof(DirectShopItem) && ((DirectShopItem)t).productId.ToLower().Equals(sku)) as DirectShopItem;
        	
        	// SKU matching lower-cases and trims productId. An item started through
        	// CreateTransactionDialog is delivered directly, and any other SKU falls back to a
        	// CurrencyShopItem lookup.
        	if (_currentItem != null && _currentItem.productId.ToLower().Trim().Equals(sku)) {
				_currentItem.Deliver();
			} else {
		                        
				var iapConfigItem = Singleton.ShopConfig.items.Find(t => t.GetType() == typeof(CurrencyShopItem) && ((CurrencyShopItem)t).productId.ToLower().Equals(sku)) as CurrencyShopItem;
			
				Debug.Log ("HANDLE ASYNC: " + sku + ": " + receipt.DeveloperPayload);
				
				if(iapConfigItem != null) {
					iapConfigItem.Deliver();
				}
				else
				{
					Debug.Log ("item not found?? : " + sku);
				}
			}
			// The receipt is confirmed even when no config item matched the SKU.
			receipt.Confirm();
			
		}
        else if (type == Zenmetor.Plugins.AInAppPurchase.ItemType.Subscription)
        {
            // Wraps the receipt data as the "orders" field of a JSON object, with doubled braces
            // escaping the literal braces in String.Format.
            string json = String.Format("{{\"nonce\":-100, \"orders\":{0}}}", receipt.Data);
            GWallet.Subscribe(json, Zenmetor.Plugins.AInAppPurchase.AInAppPurchase.UserID);
			receipt.Confirm();
        }
        else
        {
            // Receipts of other types are logged and left unconfirmed.
            string msg = String.Format("Unexpected item type (sku={0}, type={1})", sku, receipt.Type);
            Debug.LogError(msg);
        }
    }
	
	
	
	private void HandlePurchaseFailed(object sender, Zenmetor.Plugins.AInAppPurchase.ReceiptReceivedEventArgs e)
    {
		// Failures reported for query calls are ignored, so only real purchase attempts show
		// errors.
		if(e.IsQueried)
			return;
		
        HandleError("FAILED");
    }
	
	 private void HandlePurchaseCancelled(object sender, Zenmetor.Plugins.AInAppPurchase.ReceiptReceivedEventArgs e)
    {
		// Skip the cancelled event raised for query calls
		if(e.IsQueried)
			return;
				
        // Cancellation is recorded with PlayHaven here, and HandleError then logs it as cancelled
        // rather than failed.
        PlayHavenHelper.IAPCancelledInStore();
        HandleError("RESULT_USER_CANCELED");
    }

	public Dictionary<string, Zenmetor.Plugins.AInAppPurchase.ItemDescription> ItemsRecieved
	{
		get { return _itemsRecieved; }
	}
	
	public void QueryStoreItems(){
		// Requests store descriptions for the productId of every CurrencyShopItem in the shop
		// config. The answer arrives through HandleStoreItemsReceived.
		Zenmetor.Plugins.AInAppPurchase.AInAppPurchase.QueryStoreItems(System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(Singleton.ShopConfig.items.FindAll(e => e is CurrencyShopItem), e => ((CurrencyShopItem)e).productId)));
	}
    

    private void HandleStoreItemsReceived(object sender, Zenmetor.Plugins.AInAppPurchase.StoreItemsReceivedEventArgs e)
    {
        _itemsRecieved = new Dictionary<string, Zenmetor.Plugins.AInAppPurchase.ItemDescription>();
        // On any non-success status the dictionary is left empty.
        if (e.Status == Zenmetor.Plugins.AInAppPurchase.ResponseStatus.Success)
        {
            IList<Zenmetor.Plugins.AInAppPurchase.ItemDescription> items = e.Items;
            foreach (Zenmetor.Plugins.AInAppPurchase.ItemDescription item in items)
            {
                // Dictionary.Add throws if the store returns the same SKU twice.
                _itemsRecieved.Add(item.SKU, item);
            }
        }
    }
	
	public void ShowIAPBuyConfirmation(IAPShopConfigItem iapItem){
		CurrencyShopItem currencyIapItem = iapItem as CurrencyShopItem;
		if (Utils.IsNetworkReachable()) {
			// The alert is given this object's name and the method name ConfirmBuy. The message
			// formats the currency amount and price, so iapItem is treated as a CurrencyShopItem.
			AJavaTools.UI.ShowAlert(
				gameObject.name, 
				"ConfirmBuy", 
				string.Empty,
				String.Format(Zenmetor.Localization.Strings.GetString("buy_confirmation"), currencyIapItem.amount, currencyIapItem.GetPriceAsString()), 
				Zenmetor.Localization.Strings.GetString("quit_button_ok"),
				Zenmetor.Localization.Strings.GetString("quit_button_cancel"),
				string.Empty
			);
		}
		iapItemToBeBought = iapItem;
	}
	
	public void ConfirmBuy(string info){
		IAPShopConfigItem _iapItem = iapItemToBeBought;
		// Only -1 and -2 act: -1 requests the stored item as a trimmed, lower-cased InAppProduct,
		// and -2 closes an open popup. Any other value only clears the stored item.
		int action = System.Convert.ToInt32(info);
		if(action == -1){
			string productId = _iapItem.productId.ToLower();
			Zenmetor.Plugins.AInAppPurchase.AInAppPurchase.RequestPurchase(productId.Trim().ToLower(), Zenmetor.Plugins.AInAppPurchase.ItemType.InAppProduct);
		} else if(action == -2 && PopupWindow != null)
		{
			PopupWindow.Close();
		}
		iapItemToBeBought = null;
	}

	private void ProcessPlayHavenTracking(string productId, PlayHaven.PurchaseResolution resolution){
		if ((resolution == PlayHaven.PurchaseResolution.Cancel) && GUIUtils.IsInGUI)
			PlayHavenHelper.IAPCancelledInStore();
		// Tracking is skipped on jailbroken devices, but _isVGP is still reset afterwards.
		if (!Integrity.IsJailbroken())
			SendPlayHavenTracking(productId, resolution);
		
		_isVGP = false;
	}
	
	private void SendPlayHavenTracking(string productId, PlayHaven.PurchaseResolution resolution) {
		PlayHavenHelper.SendIAPTracking(productId, resolution);
		if (_isVGP)
			PlayHavenHelper.SendVGPTracking(resolution);
	}
	
	private void HandleError(string response) {
		Debug.Log("TODO HANDLE REQUEST ERRORED OUT:" + response);
		if (PopupWindow != null)
			PopupWindow.Close();
		State = IAPsState.NONE;
		
		// Only the exact "RESULT_USER_CANCELED" string counts as a cancellation. Any other
		// response, such as "FAILED", is logged as a failed transaction and shows the error popup.
		bool isTransactionFailed = !response.Equals("RESULT_USER_CANCELED");
		// Null when the current item is not a CurrencyShopItem or no transaction was started, and
		// it is passed to analytics as is.
		CurrencyShopItem iapItem = _currentItem as CurrencyShopItem;
		if(isTransactionFailed) {
			Analytics.LogIAPFailed(iapItem, false, false);
		}
		else {
			Analytics.LogIAPCancelled(iapItem);
		}
		
		if (isTransactionFailed) {
			OnTransactionFailed();
		}
	}
	
	private void OnTransactionFailed()
	{
		if (PopupWindow != null)
				PopupWindow.Close();
			State = IAPsState.NONE;
			
			// Amazon builds skip the error popup. The popup is still closed and State reset.
			bool isAmazon = AJavaTools.Properties.GetBuildType() == "amazon";
			if (!isAmazon) {
				PopupsManager.CreateOKPopupWindow(Zenmetor.Localization.Strings.GetString("ERROR"), Zenmetor.Localization.Strings.GetString("TRANSACTION FAILED."), null, false);
			}
	}
}
