/*
 * Holds tuning values read from a downloadable, A/B-tested XML config. BootDevice calls Register
 * before the content update starts, adding the file's URL key, cache path and bundled default.
 * Load later parses the document and sets every static property from the dynamicConfig root: first
 * from its vars element, then from freeGiftRewards. Each Load builds the lists as new instances,
 * so references taken earlier keep the old values.
 */
using UnityEngine;
using System.Xml;

using Zenmetor.ABTesting;
using Zenmetor.CachedStorage;
using Zenmetor.DynamicContentPipeline;
using Zenmetor.Localization;

public static class DynamicConfig
{
	public static int FacebookHCBonus { get; private set; }
	public static string FacebookAppLink { get; private set; }
	public static string FacebookAppIconLink { get; private set; }
	public static string FacebookChatLink { get; private set; }
	public static string ZenmetorChatLink { get; private set; }
	
	public static float ReviveAddTimeSec { get; private set; }
	public static float SpecialReviveAddTimeSec { get; private set; }
	public static float ReviveTimerSec { get; private set; }
	public static Utils.StoredList<int> ReviveCostHC;
	public static Utils.StoredList<int> SpecialReviveCostHC;
	
	public static int EndlessGroundLevelLock { get; private set; }
	public static int EndlessSniperLevelLock { get; private set; }
	public static int EndlessCombinedLevelLock { get; private set; }
	public static int EndlessUnlockHcPrice { get; private set; }
	
	public static int FreeGiftOfferTime { get; private set; }
	public static int FreeGiftOffersCount { get; private set; }
	public static int FreeGiftMinLevel { get; private set; }
	public static int FreeGiftPopupLevel { get; private set; }
	public static Utils.StoredList<FreeGiftOffer.RewardedItem> FreeGiftRewardedItems;
	public static Utils.StoredList<string> FreeGiftIAPTriggers;

	public static string StoreSaleBadgeColor { get; private set; }
	
	public static string Violence { get; private set; }
	
	/// <summary>
	/// Cache file name shared by Register and Load.
	/// </summary>
	public const string LOCAL_FILENAME = "DynamicConfig";
    private const string DEFAULT_FILENAME = "Assets/Configs/XML/DynamicConfig.xml";

	private const string AB_TESTING_KEY = "DynamicConfigUrl";
	
	public static void Register()
	{
		CustomConfigs.RegisterABTestedDownloadableFile(AB_TESTING_KEY, Utils.GetConfigsCachePath(LOCAL_FILENAME), DEFAULT_FILENAME);
	}
	
	public static void Load()
	{
		// A missing dynamicConfig element leaves the root null, and LoadFromConfig then throws on
		// its first lookup.
		XmlDocument doc = Utils.LoadDynamicContentXmlDocument(LOCAL_FILENAME);
		XmlNode dynamicRoot = doc["dynamicConfig"];
		LoadFromConfig(dynamicRoot);
	}
	
	private static void LoadFromConfig(XmlNode root)
	{
		// All scalar values and the revive-cost and IAP-trigger lists come from vars; the reward
		// items come from the separate freeGiftRewards element.
		XmlNode node = root["vars"];
		LoadFacebookConfig(node);
		LoadZenmetorChatConfig(node);
		LoadReviveConfig(node);
		LoadEndlessConfig(node);
		LoadFreeGiftConfig(node);
		
		StoreSaleBadgeColor = XmlHelper.GetStringValue(node, "storeSaleBadgeColor");

		Violence = XmlHelper.GetStringValue(node, "violence");

		node = root["freeGiftRewards"];
		LoadFreeGiftRewards(node);
	}
	
	private static void LoadFacebookConfig(XmlNode node)
	{
		FacebookHCBonus = XmlHelper.GetIntValue(node, "facebookHCBonus");
		FacebookAppLink = XmlHelper.GetStringValue(node, "facebookAppLink");
		FacebookAppIconLink = XmlHelper.GetStringValue(node, "facebookAppIconLink");
		FacebookChatLink = XmlHelper.GetStringValue(node, "facebookChatLink");
	}

	private static void LoadZenmetorChatConfig(XmlNode node)
	{
		ZenmetorChatLink = XmlHelper.GetStringValue(node, "ZenmetorChatLink");
	}
	
	private static void LoadReviveConfig(XmlNode node)
	{
		ReviveAddTimeSec = XmlHelper.GetFloatValue(node, "reviveAddTimeSec");
		SpecialReviveAddTimeSec = XmlHelper.GetFloatValue(node, "specialReviveAddTimeSec");
		ReviveTimerSec = XmlHelper.GetFloatValue(node, "reviveTimerSec");
		
		ReviveCostHC = new Utils.StoredList<int>();
		// Reads reviveCostHC1, reviveCostHC2 and so on, stopping at the first missing number. For
		// example, with tags 1, 2 and 4 the list holds two costs and tag 4 is ignored.
		for (int i = 1; ; ++i)
		{
			XmlNode tag = XmlHelper.FindTag(node, "reviveCostHC" + i);
			if (tag == null)
			{
				break;
			}
			
			ReviveCostHC.Add(XmlHelper.GetIntAttribute(tag, "value"));
		}
		
		// The special revive costs follow the same numbering rule.
		SpecialReviveCostHC = new Utils.StoredList<int>();
		for (int i = 1; ; ++i)
		{
			XmlNode tag = XmlHelper.FindTag(node, "specialReviveCostHC" + i);
			if (tag == null)
			{
				break;
			}
			
			SpecialReviveCostHC.Add(XmlHelper.GetIntAttribute(tag, "value"));
		}
	}
	
	private static void LoadEndlessConfig(XmlNode node)
	{
		EndlessGroundLevelLock = XmlHelper.GetIntValue(node, "endlessGroundLevelLock");
		EndlessSniperLevelLock = XmlHelper.GetIntValue(node, "endlessSniperLevelLock");
		EndlessCombinedLevelLock = XmlHelper.GetIntValue(node, "endlessCombinedLevelLock");
		EndlessUnlockHcPrice = XmlHelper.GetIntValue(node, "endlessUnlockHcPrice");
	}
	
	private static void LoadFreeGiftConfig(XmlNode node)
	{
		FreeGiftOfferTime = XmlHelper.GetIntValue(node, "freeGiftOfferTime");
		FreeGiftOffersCount = XmlHelper.GetIntValue(node, "freeGiftOffersCount");
		FreeGiftMinLevel = XmlHelper.GetIntValue(node, "freeGiftMinLevel");
		FreeGiftPopupLevel = XmlHelper.GetIntValue(node, "freeGiftPopupLevel");
		
		FreeGiftIAPTriggers = new Utils.StoredList<string>();
		// Each direct freeGiftIAPTrigger child adds its value attribute in document order; with no
		// such child the list is empty.
		XmlNodeList triggerList = node.SelectNodes("freeGiftIAPTrigger");
		foreach (XmlNode trigger in triggerList)	
		{
			FreeGiftIAPTriggers.Add(XmlHelper.GetStringAttribute(trigger, "value"));
		}
	}
	
	private static void LoadFreeGiftRewards(XmlNode root)
	{
		// Each item child becomes one reward. A non-empty localization id is replaced by its
		// translated text from the FreeGifts context; an empty one is kept as it is.
		XmlNodeList nodeList = root.SelectNodes("item");
		FreeGiftRewardedItems = new Utils.StoredList<FreeGiftOffer.RewardedItem>();
		foreach (XmlNode node in nodeList)
		{
			string inStoreId = XmlHelper.GetStringAttribute(node, "inStoreId");
			string localizationNameId = XmlHelper.GetStringAttribute(node, "localizationNameId");
			if (localizationNameId != string.Empty)
			{
				localizationNameId = Strings.GetParticularString("FreeGifts|localizationNameId", localizationNameId);
			}
			string localizationBottomTextId = XmlHelper.GetStringAttribute(node, "localizationBottomTextId");
			if (localizationBottomTextId != string.Empty)
			{
				localizationBottomTextId = Strings.GetParticularString("FreeGifts|localizationBottomTextId", localizationBottomTextId);
			}
			
			FreeGiftRewardedItems.Add(new FreeGiftOffer.RewardedItem(inStoreId, localizationNameId, localizationBottomTextId));
		}
	}
}
