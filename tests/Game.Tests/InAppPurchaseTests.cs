/*
 * Drives the in-app purchase flow by raising the plugins' events directly and by sending messages
 * to the Singleton object by name. A purchase starts from the shop handler, is confirmed by
 * replaying the alert's answer and is finished by a receipt, after which currency, equipment and
 * popups are asserted. Popups are read back as Title|Text strings from every live PopupWindow, so
 * each assertion sees all open dialogs at once. The boot scene's SDK callbacks and the
 * AndroidReceiver messages are exercised the same way.
 */
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using UnityEngine;
using Xunit;
using Zenmetor.Plugins.AInAppPurchase;
using Zenmetor.Plugins.AZalvodor;

/// <summary>In-app purchases (IAPLoading, Boot's SDK callbacks, AndroidReceiver on "Singleton").</summary>
public class InAppPurchaseTests : GameTest
{
    /// <summary>The game's string literal with this ending (ids are read, not retyped).</summary>
    public static string GameLiteral(string suffix)
    {
        // Opens the compiled game assembly with System.Reflection.Metadata and walks its user
        // string heap until a literal ends with the suffix, so a test uses whatever id the game
        // itself holds.
        using (PEReader pe = new PEReader(File.OpenRead(typeof(Singleton).Assembly.Location)))
        {
            MetadataReader md = pe.GetMetadataReader();
            // Offset 1 is the first entry, since offset 0 of the #US heap is the empty blob.
            UserStringHandle h = MetadataTokens.UserStringHandle(1);
            // The loop stops at the first matching literal or at the nil handle that GetNextHandle
            // gives past the last string.
            for (; !h.IsNil && !md.GetUserString(h).EndsWith(suffix); h = md.GetNextHandle(h))
            {
            }
            return md.GetUserString(h);
        }
    }

    private static IAPShopConfigItem Item(string id)
    {
        // Find gives null when no item has this id, and the cast lets that null through.
        return (IAPShopConfigItem)Singleton.ShopConfig.items.Find(i => i.id == id);
    }

    private static void Receipt(string eventName, string sku, ItemType type = ItemType.InAppProduct)
    {
        // Wraps the sku in a receipt with a fixed payload and the order list "[1]", which
        // reappears as the orders in the subscription call below.
        AInAppPurchase.RaiseReceipt(eventName, new ReceiptReceivedEventArgs(new Receipt(sku, type, "payload", "[1]"), false));
    }

    /// <summary>The store screen as the menu scene holds it.</summary>
    private static Transform Store()
    {
        return Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/Store/StoreScreen.prefab").transform;
    }

    private static string[] Popups()
    {
        // FindObjectsOfType returns each active PopupWindow, so a dialog with an empty text reads
        // "LOADING...|".
        return ((PopupWindow[])Object.FindObjectsOfType(typeof(PopupWindow))).Select(p => p.transform.FindChild("Title").GetComponent<SpriteText>().Text + "|" + p.transform.FindChild("Text").GetComponent<SpriteText>().Text).ToArray();
    }

    private static bool FlurryHas(string text)
    {
        // Flushes first, so events still held in FlurryCache reach the log before it is searched.
        FlurryCache.Flush();
        return LogHas(text);
    }

    [Fact]
    public void ConfirmedPurchaseIsDeliveredWhenTheStoreSendsTheReceipt()
    {
        // After a return to the boot scene, only the new Singleton's IAPLoading takes receipts.
        Singleton.Instance.MainReset();
        // One frame lets the reset finish, so the new Singleton is in place before the purchase
        // starts.
        Run(1);
        int hard = Singleton.Player.HardCurrency;
        BuyEquipEquippedHandler.BuyItem(Item("hard_pack_small"));
        // BuyItem first raises a native alert aimed at Singleton.ConfirmBuy; the next line replays
        // the alert's answer by sending that message.
        Assert.Equal("Singleton.ConfirmBuy", AJavaTools.UI.LastAlert.TargetObject + "." + AJavaTools.UI.LastAlert.TargetMethod);
        // The answer "-1" leads to a purchase request, whereas "-2" further down leads to none.
        GameObject.Find("Singleton").SendMessage("ConfirmBuy", "-1");
        Assert.True(LogHas("AInAppPurchase.RequestPurchase(com.example.hard_small, InAppProduct)"));
        Run(1);
        Assert.Equal(new[] { "LOADING...|" }, Popups());

        // A PurchasePending receipt is enough to deliver: 50 hard currency is added and the
        // loading dialog gives way to the success popup.
        Receipt("PurchasePending", "com.example.hard_small");
        Run(1);
        Assert.Equal(hard + 50, Singleton.Player.HardCurrency);
        Assert.True(LogHas("receipt confirmed (com.example.hard_small"));
        Assert.Equal(new[] { "SUCCESS|YOU SUCCESSFULLY PURCHASED 50 IDS_HARD_CURRENCY" }, Popups());
    }

    [Fact]
    public void CancelledAndFailedPurchasesCloseTheDialogAndAreLoggedByTheirResponse()
    {
        IAPLoading iap = Singleton.IAPLoading;
        iap.CreateTransactionDialog(Item("soft_pack_small"));
        // A cancellation with no receipt leaves the dialog open; only one carrying a receipt
        // closes it and logs the product id.
        AInAppPurchase.RaiseReceipt("PurchaseCancelled", new ReceiptReceivedEventArgs(null, true));
        Run(1);
        Assert.Single(Popups());
        Receipt("PurchaseCancelled", "com.example.soft_small");
        Run(1);
        Assert.Empty(Popups());
        Assert.True(FlurryHas("CFlurry.LogEvent(IAP_CANCELLED, [ProductId, com.example.soft_small])"));

        iap.CreateTransactionDialog(Item("soft_pack_small"));
        // A failure swaps the dialog for an error popup instead of closing it.
        Receipt("PurchaseFailed", "com.example.soft_small");
        Run(1);
        Assert.Equal(new[] { "ERROR|TRANSACTION FAILED." }, Popups());
        Assert.True(FlurryHas("CFlurry.LogEvent(IAP_FAILED, [ProductId, com.example.soft_small]"));

        // Removes the error popup, so the next check starts from no popups.
        Object.Destroy(Object.FindObjectOfType(typeof(PopupWindow)));
        BuyEquipEquippedHandler.BuyItem(Item("soft_pack_small"));
        // Declining with "-2" sends no request and opens no dialog.
        GameObject.Find("Singleton").SendMessage("ConfirmBuy", "-2");
        Run(1);
        Assert.Empty(Popups());
        Assert.False(LogHas("RequestPurchase"));
    }

    [Fact]
    public void ReceiptsDeliverTheCurrentItemOrTheirSkusPackAndSubscriptionsGoToGWallet()
    {
        // A direct item is equipped on receipt and shown in its own popup, with the item's model
        // under Offset.
        BuyEquipEquippedHandler.BuyItem(Item("direct_armor_heavy"));
        Assert.True(LogHas("RequestPurchase(com.example.armor_heavy, InAppProduct)"));
        Receipt("PurchasePending", "com.example.armor_heavy");
        Run(1);
        Assert.Equal("armor_heavy", Singleton.Player.CurrArmor.Id);
        Transform popup = GameObject.Find("DirectItemPopup(Clone)").transform;
        Assert.Equal("YOU SUCCESSFULLY PURCHASED HEAVY ARMOR", popup.FindChild("Message").GetComponent<SpriteText>().Text);
        Assert.NotNull(popup.FindChild("Offset/ArmorHeavy(Clone)"));

        int soft = Singleton.Player.SoftCurrency;
        // With no transaction dialog open, the sku alone picks the pack, and its 5000 soft
        // currency is added before the call returns.
        Receipt("PurchasePending", "com.example.soft_medium");
        Assert.Equal(soft + 5000, Singleton.Player.SoftCurrency);
        // An unknown sku is only logged.
        Receipt("PurchasePending", "com.example.nothing");
        Assert.True(LogHas("item not found?? : com.example.nothing"));
        // A subscription receipt is not delivered as an item but passed to GWallet.Subscribe
        // together with the receipt's orders.
        Receipt("PurchasePending", "sub", ItemType.Subscription);
        Assert.True(LogHas("GWallet.Subscribe({\"nonce\":-100, \"orders\":[1]}, local-user)"));

        // Store item descriptions are kept by sku in ItemsRecieved.
        AInAppPurchase.RaiseStoreItemsReceived(new StoreItemsReceivedEventArgs(ResponseStatus.Success, new[] { new ItemDescription("com.example.soft_small") }));
        Assert.Equal(new[] { "com.example.soft_small" }, Singleton.IAPLoading.ItemsRecieved.Keys);
    }

    [Fact]
    public void LoadingIconAndRequestDialogGoAwayNextFrameOrShowNoNetwork()
    {
        IAPLoading iap = Singleton.IAPLoading;
        Transform offset = Store().FindChild("StoreLoadingOffset");
        int loaded = 0;
        // The icon is placed under the store screen's StoreLoadingOffset; within two frames it is
        // removed and the callback runs once.
        iap.CreateLoadingIcon(() => loaded++);
        Assert.NotNull(offset.FindChild("InventoryItemLoading(Clone)"));
        Run(2);
        Assert.Null(offset.FindChild("InventoryItemLoading(Clone)"));
        Assert.Equal(1, loaded);

        int cancelled = 0;
        iap.CreateRequestDialog("CONNECTING", () => cancelled++);
        Assert.Equal(new[] { "CONNECTING|" }, Popups());
        // The cancel button closes the request dialog and runs the cancel callback.
        GameObject.Find("IAPLoading(Clone)").transform.FindChild("CancelButton").GetComponent<UIButton>().Press();
        Run(1);
        Assert.Empty(Popups());

        // With no network, the request shows a no-connection popup instead, and its OK runs the
        // same callback, so the count reaches 2.
        Application.internetReachability = NetworkReachability.NotReachable;
        iap.CreateRequestDialog("CONNECTING", () => cancelled++);
        Assert.StartsWith("NO CONNECTION|INTERNET CONNECTION IS REQUIRED.", Popups().Single());
        iap.PopupWindow.OKButton.Press();
        Run(1);
        Assert.Equal(2, cancelled);
    }

    [Fact]
    public void BootSdkCallbacksPayPurchasesAndGifts()
    {
        // The boot scene loaded a second time: each purchase and gift is still paid once.
        LoadBootScene();
        // The boot scene is loaded twice; the asserts below expect each purchase and gift to pay
        // only once.
        Application.LoadLevel(0);
        Run(1);
        LoadBootScene();
        Player player = Singleton.Player;
        int hard = player.HardCurrency;
        int soft = player.SoftCurrency;
        // The id is read from the assembly by its ending; this purchase pays 55 hard currency and
        // sets the HARD_IAP flag.
        AZalvodorTools.IAP.RaiseBuyComplete(ZalvodorPurchaseResult.Success, GameLiteral(".hard_iap"));
        Assert.Equal(hard + 55, player.HardCurrency);
        Assert.Equal(1, PlayerPrefs.GetInt("HARD_IAP"));
        // A failed result pays nothing.
        AZalvodorTools.IAP.RaiseBuyComplete(ZalvodorPurchaseResult.Failed, "com.example.soft_small");
        Assert.Equal(soft, player.SoftCurrency);
        AZalvodorTools.IAP.RaiseBuyComplete(ZalvodorPurchaseResult.Success, "com.example.soft_small");
        Assert.Equal(soft + 1000, player.SoftCurrency);
        AZalvodorTools.IAP.RaiseBuyComplete(ZalvodorPurchaseResult.Success, "com.example.nothing");
        Assert.True(LogHas("ERROR: BuyCompleteCallback: Unrecognized product id: com.example.nothing"));

        // Taken together, the three gift codes are expected to add 30 soft and 7 hard currency and
        // to set OPENMISS to 1.
        AZalvodorTools.Gifting.RaiseDeliverGift("A30");
        AZalvodorTools.Gifting.RaiseDeliverGift("b7");
        AZalvodorTools.Gifting.RaiseDeliverGift("C1");
        Assert.Equal(soft + 1030, player.SoftCurrency);
        Assert.Equal(hard + 62, player.HardCurrency);
        Assert.Equal(1, StorageHelper.ReadInt("OPENMISS", 0));
    }

    [Fact]
    public void AndroidReceiverRunsThePendingCallbackOrDeliversTheProductId()
    {
        Player player = Singleton.Player;
        GameObject receiver = GameObject.Find("Singleton");
        // With "0" and no pending callback, the sound is muted and no call naming ExcuteCallback
        // reaches the Java side.
        receiver.SendMessage("ExcuteCallbackHandler", "0");
        Assert.Equal(0f, Singleton.GameOptions.SoundVolume.Get());
        Assert.DoesNotContain(AndroidJavaObject.Calls, c => c.Contains("ExcuteCallback"));

        int soft = player.SoftCurrency;
        System.Action<string> pending = s => Debug.Log("pending ran");
        // The first completion runs the pending callback instead of paying and uses it up, so the
        // second completion pays 1000 soft currency.
        Singleton.AndroidReceiver.callbackHandler = pending;
        receiver.SendMessage("OnPurchaseCompelete", "com.example.soft_small");
        Assert.Equal(soft, player.SoftCurrency);
        receiver.SendMessage("OnPurchaseCompelete", "com.example.soft_small");
        Assert.Equal(soft + 1000, player.SoftCurrency);
        Assert.True(LogHas("pending ran"));

        Engine.Log.Clear();
        // Cancel and failure replies drop the pending callback, so the ExcuteCallbackHandler
        // message that follows has nothing to run.
        foreach (string reply in new[] { "OnPurchaseCancel", "OnPurchaseFailure" })
        {
            Singleton.AndroidReceiver.callbackHandler = pending;
            receiver.SendMessage(reply, "");
            receiver.SendMessage("ExcuteCallbackHandler", "");
        }
        Assert.False(LogHas("pending ran"));

        Store();
        // Neither the Support_Kit completion nor the debug SetValue button changes these product
        // counters from 0.
        receiver.SendMessage("OnPurchaseCompelete", "Support_Kit");
        Assert.Equal(0, player.SupportKitProduct);
        Debuger.isDebugMode = true;
        GUI.Click("SetValue");
        Run(1);
        Assert.Equal(0, player.SpecialSoftCurrencyProduct);
    }
}
