/*
 * Builds an "insufficient funds" popup from its own GameObject when the player's soft or hard
 * balance is below a price. The popup offers up to three currency packs that cover the shortfall
 * and shows how many purchases of the nearest pack are needed. Init stores the price and currency
 * before anything reads the derived properties, then opens the popup and asks IAPLoading for the
 * product list. Update watches the shortfall each frame: it closes the popup once the balance
 * covers the price and otherwise refreshes the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InsufficientFunds : MonoBehaviour {
	private string _nameId;
	private int _price;
	private string _currency;
	private PopupWindow _mainPopup;
	private int _prevLack;
	/// <summary>
	/// Number of purchases of the nearest offer needed to cover the shortfall. It is copied from
	/// the static Boot.payTime, which ShowOffers computes.
	/// </summary>
	private int _payTime;
	
	
	public void Init(string nameId, int price, string currency, string iconPrefabPath, Action onCloseAction) {
		gameObject.name = "InsufficientFunds";
		_nameId = nameId;
		_price = price;
		_currency = currency;
	
		// _title reads _lack and _isCurrencySoft, so the three assignments above must come first.
		_mainPopup = PopupsManager.CreatePopupWindow(_title, gameObject);
		// Seeding the previous shortfall keeps Update from refreshing on the first frame.
		_prevLack = _lack;
		
		// Passing _mainPopup.Close means cancelling the product-list popup also closes this
		// window.
		Singleton.IAPLoading.CreateRequestDialog(_title, _mainPopup.Close);	
		
		_mainPopup.AddOnClosePressedDelegate(OnClose);
		
		if (onCloseAction!=null) {
			_mainPopup.AddOnCloseDelegate(onCloseAction);
		}
	
		ShowOffers();
		
		if (GUIUtils.IsInMission) {
			SpriteText tYouNeed = Utils.FindComponent<SpriteText>(transform, "YouNeed");
			tYouNeed.Text = _youNeed;
		} else {
			// Compares with string.Empty, so a null path also loads.
			if (iconPrefabPath != string.Empty) {
				GameObject icon = Utils.LoadAndInstantiateFromAssetBundles(iconPrefabPath);
				icon.transform.parent = Utils.FindTransform(transform, "IconOffset");
				icon.transform.localPosition = Vector3.zero;
			}
		}
		
		Transform getFreeGoldButtonTransform = transform.FindChild("Offset/GetFreeButton/ButtonOffset/Button");
		if (null != getFreeGoldButtonTransform) {
			UIButton getFreeGoldButton = getFreeGoldButtonTransform.gameObject.GetComponent<UIButton>();
			if (getFreeGoldButton != null) {
				GUIUtils.HookButton(getFreeGoldButton, CommonGUI.OnFreeGoldTapped);
			}
		}
		
		GUIUtils.SetToVisibleLayer(gameObject);
	}
	
	public void OnClose() {
		if (GUIUtils.IsInGUI)
			PlayHavenHelper.InsufficientFundsClosedInStore();
	}
	
	private bool _isCurrencySoft { get { return _currency.Equals("soft"); } }
	/// <summary>
	/// A positive value is the missing amount. For example, a price of 1200 with a soft balance of
	/// 1000 gives 200, and zero or below means the player can pay.
	/// </summary>
	private int _lack { get { return _price - (_isCurrencySoft ? Singleton.Player.SoftCurrency : Singleton.Player.HardCurrency); } }
	private string _youNeed { get { return string.Format(Zenmetor.Localization.Strings.GetString("YOU NEED {0} MORE {1}"), Utils.SplitWithCommas(_lack), _localizedCurrency); } }
	private string _title { get { return GUIUtils.IsInMission ? string.Format(Zenmetor.Localization.Strings.GetString("BUY {0}"), Zenmetor.Localization.Strings.GetString(_nameId)) : _youNeed; } }
	private string _localizedCurrency { get { return _isCurrencySoft ? Zenmetor.Localization.Strings.GetString("CASH") : Zenmetor.Localization.Strings.GetString("IDS_HARD_CURRENCY"); } }
	
	void Update()
	{
		// The shortfall is polled every frame because the balance can change while the popup is
		// open, for example after a purchase is delivered.
		int lack = _lack;
		if (lack == _prevLack)
			return;
		_prevLack = lack;
		if (lack <= 0) {
			_mainPopup.Close();
		} else {
			// Boot.payTime is read again. This class sets it only in ShowOffers, so the count is
			// not recalculated for the new shortfall here.
			_payTime = Boot.payTime;
			updateDoYouWant ();
			_mainPopup.SetTitle(_title);
		}
	}
	
	private void updateDoYouWant() {
		LocalizationComponent tDoYouWant = Utils.FindComponent<LocalizationComponent>(transform, "DoYouWant");
		// Reuses the price and amount cached by ShowOffers, so only the currency name and payTime
		// can differ from the first render.
		tDoYouWant.SetStringFormat(tDoYouWant.Id, new object[]{offerPrice, offerAmount, _localizedCurrency,_payTime});
	}
	
	
	private CurrencyShopItem _nearestOffer;
	private int offerPrice;
	private string offerAmount;
	private void ShowOffers()
	{
		List<CurrencyShopItem> list = new List<CurrencyShopItem>();
		CurrencyShopItem max = null;
		foreach (ShopConfigGroup g in Singleton.ShopConfig.groups) {
			if (g.itemRefs == null)							// #2287: item might be a referral to an item from a different group
				continue;
			foreach (ShopConfigGroup.Reference r in g.itemRefs) {
				CurrencyShopItem item = r.item as CurrencyShopItem;
				// Gathers distinct packs of the popup's currency across all groups. It also tracks
				// the largest pack, which is the fallback when none covers the shortfall.
				if (item != null && item.currency == _currency) {
					if (max == null || item.amount > max.amount) {
						max = item;
					}
					if (!list.Contains(item))
						list.Add(item);
				}
			}
		}
		// Keeps the packs that cover the shortfall, smallest first, capped at three. With a
		// shortfall of 200 and packs of 100, 250, 500, 1000 and 2500, this leaves 250, 500 and
		// 1000.
		list = list.FindAll(x => x.amount >= _lack).OrderBy(x => x.amount).ToList();
		if (list.Count > 3) {
			list.RemoveRange(3,list.Count-3);
		}
		
		Transform offerTransform = Utils.FindTransform(transform, "Offer");
		Transform offer1Transform = Utils.FindTransform(transform, "Offer1");
		Transform offer2Transform = Utils.FindTransform(transform, "Offer2");
		Transform getFreeGoldButtonTransform = Utils.FindTransform(transform, "GetFreeButton");
		Vector3 pos0 = offerTransform.localPosition;
		Vector3 pos1 = offer1Transform.localPosition;
		Vector3 pos2 = offer2Transform.localPosition;
		Vector3 pos3 = Vector3.zero;
		bool center3 = false;

		// The free-gold button is destroyed and nulled here, so the layout code below always takes
		// the branches for a missing button.
		if (null != getFreeGoldButtonTransform) {
			Destroy(getFreeGoldButtonTransform.gameObject);
			getFreeGoldButtonTransform = null;
		}

		if (Singleton.Tutorial.InProgress && getFreeGoldButtonTransform != null) {
			getFreeGoldButtonTransform.gameObject.SetActiveRecursively(false);
			getFreeGoldButtonTransform = null;
		}

		// The smallest covering pack, or the largest pack of the currency when none covers the
		// shortfall.
		_nearestOffer = list.Count > 0 ? list.First() : max;
		
		Debug.Log("current SoftCurrency = " + Singleton.Player.SoftCurrency);
		Debug.Log("Current HardCurrency = " + Singleton.Player.HardCurrency);
		Debug.Log("needPrice = " + _lack);
		Debug.Log("Current Weapon Price = " + _price);
		Debug.Log("Current IAP Currency = " + _nearestOffer.amount);
		// payTime is the ceiling of shortfall over pack amount: a whole quotient is kept, and a
		// fractional one is bumped by one before the int cast truncates it. For example, 300
		// against a pack of 100 gives exactly 3.
		double division = _lack / _nearestOffer.amount;

		if((int)division == division)
		{
			
		}
		else
		{
			division++;
		}
			
		// Stored in the static Boot.payTime, where Update and updateDoYouWant read it back.
		Boot.payTime = (int)division;
		_payTime = Boot.payTime;
		Debug.Log("payTime = " + Boot.payTime);

		LocalizationComponent tDoYouWant = Utils.FindComponent<LocalizationComponent>(transform, "DoYouWant");
		tDoYouWant.SetStringFormat(tDoYouWant.Id, new object[]{_nearestOffer.GetPrice(), Utils.SplitWithCommas(Mathf.RoundToInt(_nearestOffer.amount)), _localizedCurrency,_payTime});


		// Cached for updateDoYouWant so later refreshes show the same offer.
		offerPrice = (int)_nearestOffer.GetPrice();
		offerAmount =  Utils.SplitWithCommas(Mathf.RoundToInt(_nearestOffer.amount));

		// The main slot always shows the nearest offer. The extra slots show list[1] and list[2]
		// only when the list has that many entries.
		InitOffer(offerTransform, _nearestOffer);
		switch (list.Count) {
			case 0:
			case 1:
				offer1Transform.gameObject.SetActiveRecursively(false);
				offer2Transform.gameObject.SetActiveRecursively(false);
				if (null == getFreeGoldButtonTransform) {
					// With no extra offers, the single offer is centred between the second and
					// third slots.
					offerTransform.localPosition = (pos1+pos2)*0.5f;
				} else {
					offerTransform.localPosition = pos1;
					getFreeGoldButtonTransform.localPosition = pos2;
				}
				break;
			case 2:
				InitOffer(offer1Transform, list[1]);
				offer2Transform.gameObject.SetActiveRecursively(false);
				
				if (null == getFreeGoldButtonTransform) {
					// Two offers move to the second and third slot positions, leaving the first
					// slot empty.
					offerTransform.localPosition = pos1;
					offer1Transform.localPosition = pos2;
				} else {
					offerTransform.localPosition = (pos0+pos1)*0.5f;
					offer1Transform.localPosition = (pos1+pos2)*0.5f;
					getFreeGoldButtonTransform.localPosition = (pos2+pos3)*0.5f;
				}
				break;
			case 3:
				InitOffer(offer1Transform, list[1]);
				InitOffer(offer2Transform, list[2]);
				// center3 is false, so three offers keep their prefab positions.
				if (null == getFreeGoldButtonTransform && center3) {
					offerTransform.localPosition = (pos0+pos1)*0.5f;
					offer1Transform.localPosition = (pos1+pos2)*0.5f;
					offer2Transform.localPosition = (pos2+pos3)*0.5f;
				}
				break;
		}		
	}
	
	private void InitOffer(Transform offer, CurrencyShopItem item) {
		LocalizationComponent tNC = Utils.FindComponent<LocalizationComponent>(offer, "NCurrency");
		int nCurrency = Mathf.RoundToInt(item.amount);
		tNC.SetStringFormat(tNC.Id, new object[]{Utils.SplitWithCommas(nCurrency), string.Empty});

		Transform iconT;
		if (_isCurrencySoft) {
			// Only the icon of the popup's currency stays, and the other one is destroyed.
			Destroy(offer.FindChild("NCurrencyOffset/HardCurrencyIcon").gameObject);
			iconT = offer.FindChild("NCurrencyOffset/SoftCurrencyIcon");
		} else {
			Destroy(offer.FindChild("NCurrencyOffset/SoftCurrencyIcon").gameObject);
			iconT = offer.FindChild("NCurrencyOffset/HardCurrencyIcon");
		}
		
		SpriteText text = Utils.FindComponent<SpriteText>(offer, "NCurrency");
		float totalWidth = text.TotalWidth;
		float iconWidtth = iconT.gameObject.GetComponent<PackedSprite>().width;
		// Equals (text − icon) / 2. For example, a 100-wide text with a 20-wide icon gives 40, and
		// both the text and the icon get that x.
		float delta = totalWidth-(totalWidth+iconWidtth)*0.5f;
		
		Vector3 pos = text.gameObject.transform.localPosition; pos.x = delta; text.gameObject.transform.localPosition = pos;
		pos = iconT.localPosition; pos.x = delta; iconT.localPosition = pos;
		
		SpriteText tBonus = Utils.FindComponent<SpriteText>(offer, "Bonus");
		
		// Without a sale description, the bonus label is hidden. YES moves to the amount's place
		// and the amount moves to the bonus's place, but only if all three children exist.
		if (tBonus != null && !item.saleDescription.Equals(string.Empty)) {
			tBonus.Text = Zenmetor.Localization.Strings.GetString(item.saleDescription);
		}
		else {
			if (tBonus != null)
				tBonus.gameObject.SetActiveRecursively(false);
			
			Transform yesT = offer.FindChild("YES");
			Transform ncT = offer.FindChild("NCurrencyOffset");
			Transform bT = offer.FindChild("Bonus");
			
			if (null != yesT && null != ncT && null != bT) {
				yesT.localPosition = ncT.localPosition;
				ncT.localPosition = bT.localPosition;
			}
			
		}
		

        BuyEquipEquippedHandler buyButtonHandler = Utils.FindComponent<BuyEquipEquippedHandler>(offer, "BuyButton");
		// The offer's buy button acts on this currency pack.
		buyButtonHandler.Init(item);
		
		if (GUIUtils.IsInMission) {
			// In missions each offer also shows the pack's own icon, found by item id in the
			// player's currency info.
			Player.CurrencyInfo currencyInfo = Singleton.Player.FindCurrencyInfo(item.id);
			GameObject icon = Utils.LoadAndInstantiateFromAssetBundles(currencyInfo.FullPrefab);
			icon.transform.parent = Utils.FindTransform(offer, "IconOffset");
			icon.transform.localPosition = Vector3.zero;
		}
	}
}
