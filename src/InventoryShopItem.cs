/*
 * Describes a purchasable inventory entry read from XML and carries out its purchase. The
 * constructor fills sentinel defaults (-1, empty strings, null) that Override treats as unset, so
 * overlaying one item onto another copies only the fields the source actually specifies, and Clone
 * copies by overlaying onto a fresh default item. Purchase either hands off to the Android store
 * for real-money items or withdraws soft or hard currency. On success it logs analytics, calls
 * Give, optionally Equip, registered OnPurchase actions and a GUI notification. Virtual hooks
 * default to no-ops or false for subclasses to replace.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("inventoryItem")]
public class InventoryShopItem : ShopConfigItem
{
    [XmlAttribute("gameid")]
    public string gameId;

    [XmlAttribute("shortNameId")]
    public string shortNameId;

    [XmlAttribute("price")]
    public float price;

    [XmlAttribute("oldPrice")]
    public float? oldPrice;

    [XmlAttribute("currency")]
    public string currency;

    [XmlAttribute("oldCurrency")]
    public string oldCurrency;

    [XmlAttribute("productId")]
    public string productId;

    [XmlAttribute("isOnSale")]
    public bool isOnSale;

    [XmlAttribute("saleText")]
    public string saleText;

    [XmlAttribute("badgeType")]
    public string badgeType;

    [XmlAttribute("dailyBonusOnly")]
    public bool dailyBonusOnly;

    [XmlAttribute("endlessModeOnly")]
    public bool endlessModeOnly;

    [XmlAttribute("unlockLevel")]
    public int unlockLevel;

    [XmlAttribute("imagePrefab")]
    public string imagePrefab;

    [XmlAttribute("infoText")]
    public string infoText;

    [XmlAttribute("infoFromItem")]
    public string infoFromItem;

    [XmlAttribute("outdated")]
    public bool outdated;

    [XmlAttribute("salePriority")]
    public int salePriority;

    /// <summary>
    /// Without an XmlAttribute, XmlSerializer reads this public field as a child element; Override
    /// treats its default 0 as unset.
    /// </summary>
    public int newUntilLevel;

    public bool newUntilEnd;

    [XmlIgnore]
    protected Action<string> OnPurchase;

    /// <summary>
    /// These values are the sentinels Override skips: gameId "-1", price -1, unlockLevel -1,
    /// salePriority -1, null oldPrice and empty strings.
    /// </summary>
    public InventoryShopItem()
    {
        gameId = "-1";
        shortNameId = string.Empty;
        price = -1f;
        oldPrice = null;
        currency = string.Empty;
        oldCurrency = string.Empty;
        isOnSale = false;
        saleText = string.Empty;
        badgeType = string.Empty;
        dailyBonusOnly = false;
        endlessModeOnly = false;
        unlockLevel = -1;
        imagePrefab = string.Empty;
        infoText = string.Empty;
        infoFromItem = string.Empty;
        outdated = false;
        salePriority = -1;
    }

    public virtual string NameId
    {
        get
        {
            return nameId;
        }
    }

    public virtual string ShortNameId
    {
        get
        {
            // A null or empty short name falls back to NameId.
            if (!string.IsNullOrEmpty(shortNameId))
            {
                return shortNameId;
            }

            return NameId;
        }
    }

    /// <summary>
    /// Example: unlockLevel 5 and newUntilLevel 8 give true for levels 5, 6 and 7, and false at 8
    /// unless newUntilEnd is set; level 4 is false either way.
    /// </summary>
    public bool IsNewForLevel(int currentLevel)
    {
        return currentLevel >= unlockLevel && (currentLevel < newUntilLevel || newUntilEnd);
    }

    public virtual string FullPrefab
    {
        get
        {
            return string.Empty;
        }
    }

    public virtual string ReducedPrefab
    {
        get
        {
            return string.Empty;
        }
    }

    public virtual string StorePrefab
    {
        get
        {
            return string.Empty;
        }
    }

    public void AddOnPurchaseAction(Action<string> action)
    {
        OnPurchase += action;
    }

    public void RemoveOnPurchaseAction(Action<string> action)
    {
        OnPurchase -= action;
    }

    public bool CurrencySoft
    {
        get
        {
            // Exact, case-sensitive match, so "Soft" counts as neither soft nor hard.
            return currency.Equals("soft");
        }
    }

    public bool CurrencyHard
    {
        get
        {
            return currency.Equals("hard");
        }
    }

    /// <summary>
    /// Overlays this item onto destShopConfigItem, which is used as an InventoryShopItem. The five
    /// bools are copied unconditionally, so a false here clears a true in the destination; other
    /// fields are copied only when they differ from their sentinel.
    /// </summary>
    public override void Override(ShopConfigItem destShopConfigItem)
    {
        base.Override(destShopConfigItem);

        InventoryShopItem destItem = destShopConfigItem as InventoryShopItem;

        if (gameId != "-1")
        {
            destItem.gameId = gameId;
        }

        if (shortNameId != string.Empty)
        {
            destItem.shortNameId = shortNameId;
        }

        // A price of 0 is copied, so only exactly -1 counts as unset.
        if (price != -1)
        {
            destItem.price = price;
        }

        if (oldPrice.HasValue != false)
        {
            destItem.oldPrice = oldPrice.Value;
        }

        if (!string.IsNullOrEmpty(currency))
        {
            // string.Copy gives the destination its own string instance.
            destItem.currency = string.Copy(currency);
        }

        if (!string.IsNullOrEmpty(oldCurrency))
        {
            destItem.oldCurrency = string.Copy(oldCurrency);
        }

        destItem.isOnSale = isOnSale;

        if (!string.IsNullOrEmpty(saleText))
        {
            destItem.saleText = string.Copy(saleText);
        }

        if (!string.IsNullOrEmpty(badgeType))
        {
            destItem.badgeType = string.Copy(badgeType);
        }

        if (!string.IsNullOrEmpty(badgeType))
        {
            destItem.badgeType = string.Copy(badgeType);
        }

        if (!string.IsNullOrEmpty(productId))
        {
            destItem.productId = string.Copy(productId);
        }

        destItem.dailyBonusOnly = dailyBonusOnly;
        destItem.endlessModeOnly = endlessModeOnly;

        if (unlockLevel != -1)
        {
            destItem.unlockLevel = unlockLevel;
        }

        if (!string.IsNullOrEmpty(imagePrefab))
        {
            destItem.imagePrefab = string.Copy(imagePrefab);
        }

        if (!string.IsNullOrEmpty(infoText))
        {
            destItem.infoText = string.Copy(infoText);
        }

        if (!string.IsNullOrEmpty(infoFromItem))
        {
            destItem.infoFromItem = string.Copy(infoFromItem);
        }

        if (salePriority != -1)
        {
            destItem.salePriority = salePriority;
        }

        destItem.outdated = outdated;

        if (newUntilLevel != 0)
        {
            destItem.newUntilLevel = newUntilLevel;
        }

        destItem.newUntilEnd = newUntilEnd;
    }

    /// <summary>
    /// A fresh item holds only sentinels, so the overlay copies every field this item sets; the
    /// result is a plain InventoryShopItem unless a subclass overrides Clone.
    /// </summary>
    public override ShopConfigItem Clone()
    {
        InventoryShopItem item = new InventoryShopItem();
        Override(item);
        return item;
    }

    public override string GetDescription()
    {
        string result = base.GetDescription();

        result += " game id = " + gameId;
        result += " short name id = " + shortNameId;
        // A missing oldPrice prints nothing after the label.
        result += " old price = " + (oldPrice.HasValue ? oldPrice.Value.ToString() : string.Empty);
        result += " price = " + price;
        result += " currency = " + currency;
        result += " old currency = " + oldCurrency;
        result += " isOnSale = " + isOnSale;
        result += " saleText = " + saleText;
        result += " badgeType = " + badgeType;
        result += " unlockLevel = " + unlockLevel;
        result += " imagePrefab = " + imagePrefab;
        result += " infoText = " + infoText;
        result += " infoFromItem = " + infoFromItem;
        result += " outdated = " + outdated;
        result += " salePriority = " + salePriority;

        // These two flags appear in the text only when true.
        if (dailyBonusOnly)
        {
            result += " dailyBonusOnly = true";
        }

        if (endlessModeOnly)
        {
            result += " endlessModeOnly = true";
        }

        return result;
    }

    public virtual void Equip()
    {

    }

    public virtual bool IsPurchaised()
    {
        return false;
    }

    public virtual bool IsEquipped()
    {
        return false;
    }

    public virtual bool IsAvailableForPurchase()
    {
        // Purchasable once the player's level reaches unlockLevel and the item is not already
        // owned.
        return IsLevelFit && !IsPurchaised();
    }

    public virtual bool IsAvailableForEquipment()
    {
        return IsPurchaised() && !IsEquipped();
    }

    public virtual bool IsCountableEquipedItem()
    {
        return false;
    }

    public override bool readyToShow
    {
        get
        {
            // Outdated items are still shown when the player has already purchased them.
            return !outdated || IsPurchaised();
        }
    }

    public virtual bool IsConsumable()
    {
        return false;
    }

    public virtual bool ShouldEquipOnPurchase()
    {
        return true;
    }

    public void Purchase()
    {
        Debug.Log("purchase!");

        // For real money, completion is left to the receiver's callbackHandler rather than run
        // here; BuyProduct is given OnPurchaseId, while productId is only logged.
        if (currency == "realMoney")
        {
            Debug.Log("it's a real money item! and productId is: " + productId);
            Singleton.AndroidReceiver.callbackHandler = OnPurchaseSuccess;
            CallAndroidUtil.CallAndroid("BuyProduct", OnPurchaseId);
        }
        else 
        {
            // When funds fall short, WithdrawFunds has already shown the insufficient-funds
            // dialog, so nothing else happens here.
            bool fundsWithdrawn = WithdrawFunds();
            if(fundsWithdrawn)
                OnPurchaseSuccess(string.Empty);
        }
    }

    /// <summary>
    /// The param is ignored. Analytics run only for a positive price, so free items are not logged.
    /// Give runs before Equip so the item is owned before it is equipped, then listeners and the
    /// GUI are notified.
    /// </summary>
    private void OnPurchaseSuccess(string param)
    {
        if(price > 0)
        {
            LogFlurryEvents();
            LogKontagentEvents();
        }
        
        Give();
        if (ShouldEquipOnPurchase())
        {
            Equip();
        }

        if (OnPurchase != null)
        {
            OnPurchase(OnPurchaseId);
        }

        GUIUtils.OnInventoryItemPurchased(this);
    }

    private void LogFlurryEvents()
    {      
        var isConsumable = IsConsumable();
        // Consumables are always logged; durable purchases are skipped while the tutorial is in
        // progress.
        if (isConsumable)
        {
            AnalyticsFlurry.LogConsumablePurchased(this);
        }
        else if(!Singleton.Tutorial.InProgress)
        {
            AnalyticsFlurry.LogDurablePurchased(this);
        }
    }

    private void LogKontagentEvents()
    {
        AnalyticsKontagent.LogCurrencySink(this);
        // Upgrade items are tested before weapons, and anything that is neither is logged as a
        // consumable.
        WeaponUpgradeShopItem scopeShopItem = this as WeaponUpgradeShopItem;

        if (scopeShopItem != null)
        {
            AnalyticsKontagent.LogUpgradeItemPurchased(scopeShopItem);
        }
        else
        {
            WeaponShopItem weaponShopItem = this as WeaponShopItem;
            if (weaponShopItem != null)
            {
                AnalyticsKontagent.LogWeaponItemPurchased(weaponShopItem);
            }
            else
            {
                AnalyticsKontagent.LogConsumableItemPurchased(this);
            }
        }
    }

    public virtual string OnPurchaseId
    {
        get
        {
            // Defaults to the config id; subclasses can supply a different purchase identifier.
            return id;
        }
    }

    public virtual string ShortClassName
    {
        get 
        { 
            return string.Empty; 
        }
    }

    public virtual int Power
    {
        get 
        { 
            return 0; 
        }
    }

    public virtual void Give()
    {

    }

    public bool IsLevelFit
    {
        get
        {
            // With the default unlockLevel of -1, every player level fits.
            return Singleton.Player.Level >= unlockLevel;
        }
    }

    /// <summary>
    /// Checks the balance against the float price, then deducts (int)price. Any currency other than
    /// "hard" or "soft" leaves fundsEnough false, and so does "realMoney", which means the dialog
    /// is shown.
    /// </summary>
    protected virtual bool WithdrawFunds()
    {
        bool fundsEnough = false;

        if (currency == "hard")
        {
            if (Singleton.Player.HardCurrency >= price)
            {
                Singleton.Player.ReduceHardCurrency((int)price,
                                                    Zenmetor.Localization.Strings.GetString(NameId),
                                                    "DEBIT_IN_APP_PURCHASE");
                fundsEnough = true;
            }
        }
        else if (currency == "soft")
        {
            if (Singleton.Player.SoftCurrency >= price)
            {
                Singleton.Player.ReduceSoftCurrency((int)price,
                                                    Zenmetor.Localization.Strings.GetString(NameId),
                                                    "DEBIT_SC");
                fundsEnough = true;
            }
        }

        if (!fundsEnough)
        {
            // Chooses the in-mission or the store variant of the insufficient-funds prefab and
            // passes it the item's name, price, currency and FullPrefab.
            GameObject go = Utils.LoadAndInstantiateFromAssetBundles(GUIUtils.IsInMission
                                                                    ? "Assets/GUI/Prefabs/Common/InMissionInsufficientFunds.prefab"
                                                                    : "Assets/GUI/Prefabs/Store/InsufficientFunds.prefab");
            InsufficientFunds script = go.GetComponent<InsufficientFunds>();
            script.Init(NameId, (int)price, currency, FullPrefab, null);
        }

        return fundsEnough;
    }
}
