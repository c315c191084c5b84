// Stand-in for the billing plugins (AInAppPurchase, ICInAppPurchase, GWallet): requests are logged
// and nothing is bought by itself; a test makes the store's reply with AInAppPurchase.Raise*.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.Plugins.AInAppPurchase
{
    [Flags]
    public enum ItemType
    {
        InAppProduct = 1,
        Subscription = 2
    }

    public enum ResponseStatus
    {
        Success
    }

    public class ItemDescription
    {
        public ItemDescription(string sku)
        {
            SKU = sku;
        }

        public string SKU { get; private set; }
    }

    public class Receipt
    {
        public Receipt(string sku, ItemType type, string developerPayload, string data)
        {
            SKU = sku;
            Type = type;
            DeveloperPayload = developerPayload;
            Data = data;
        }

        public string SKU { get; private set; }

        public ItemType Type { get; private set; }

        public string DeveloperPayload { get; private set; }

        /// <summary>The store's order data (JSON).</summary>
        public string Data { get; private set; }

        /// <summary>Tells the store the purchase was delivered.</summary>
        public void Confirm()
        {
            Debug.Log("AInAppPurchase: receipt confirmed (" + SKU + ", " + Type + ")");
        }
    }

    public class ReceiptReceivedEventArgs : EventArgs
    {
        public ReceiptReceivedEventArgs(Receipt receipt, bool isQueried)
        {
            Receipt = receipt;
            IsQueried = isQueried;
        }

        public Receipt Receipt { get; private set; }

        /// <summary>True when the receipt answers QueryOwnedItems rather than a purchase.</summary>
        public bool IsQueried { get; private set; }
    }

    public class StoreItemsReceivedEventArgs : EventArgs
    {
        public StoreItemsReceivedEventArgs(ResponseStatus status, IList<ItemDescription> items)
        {
            Status = status;
            Items = items;
        }

        public ResponseStatus Status { get; private set; }

        public IList<ItemDescription> Items { get; private set; }
    }

    public static class AInAppPurchase
    {
        public static event EventHandler<ReceiptReceivedEventArgs> PurchasePending;

        public static event EventHandler<ReceiptReceivedEventArgs> PurchaseFailed;

        public static event EventHandler<ReceiptReceivedEventArgs> PurchaseCancelled;

        public static event EventHandler<StoreItemsReceivedEventArgs> StoreItemsReceived;

        /// <summary>Setting (GAME_IAP_USER_ID, default "local-user"): the store account.</summary>
        public static string UserID { get; set; } = Environment.GetEnvironmentVariable("GAME_IAP_USER_ID") ?? "local-user";

        public static void Init(GameObject callbackTarget)
        {
            Debug.Log("AInAppPurchase.Init(" + callbackTarget.name + ")");
        }

        public static void Destroy()
        {
            Debug.Log("AInAppPurchase.Destroy()");
        }

        public static void QueryOwnedItems()
        {
            Debug.Log("AInAppPurchase.QueryOwnedItems()");
        }

        public static void QueryStoreItems(List<string> skus)
        {
            Debug.Log("AInAppPurchase.QueryStoreItems([" + string.Join(", ", skus) + "])");
        }

        public static void RequestPurchase(string sku, ItemType type)
        {
            Debug.Log("AInAppPurchase.RequestPurchase(" + sku + ", " + type + ")");
        }

        /// <summary>
        /// Stand-in only: the store's reply to a purchase, as the native side would send it;
        /// eventName is "PurchasePending", "PurchaseFailed" or "PurchaseCancelled".
        /// </summary>
        public static void RaiseReceipt(string eventName, ReceiptReceivedEventArgs args)
        {
            EventHandler<ReceiptReceivedEventArgs> handler;
            switch (eventName)
            {
                case "PurchasePending":
                    handler = PurchasePending;
                    break;
                case "PurchaseFailed":
                    handler = PurchaseFailed;
                    break;
                case "PurchaseCancelled":
                    handler = PurchaseCancelled;
                    break;
                default:
                    throw new ArgumentException("No receipt event " + eventName);
            }
            if (handler != null)
            {
                handler(null, args);
            }
        }

        /// <summary>Stand-in only: the store's reply to QueryStoreItems.</summary>
        public static void RaiseStoreItemsReceived(StoreItemsReceivedEventArgs args)
        {
            if (StoreItemsReceived != null)
            {
                StoreItemsReceived(null, args);
            }
        }
    }
}

public class ICInAppPurchase
{
    private static ICInAppPurchase _instance;

    public static ICInAppPurchase GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ICInAppPurchase();
        }
        return _instance;
    }

    /// <summary>Null: this plugin's store never answers here, so no product list is known.</summary>
    public string[] GetAvailableProducts()
    {
        return null;
    }
}

public static class GWallet
{
    public static void Subscribe(string json, string userId)
    {
        Debug.Log("GWallet.Subscribe(" + json + ", " + userId + ")");
    }
}
