using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;
using Zenmetor.Localization;

/// <summary>
/// A special endless event read from EndlessSpecial.xml: its time window, the step rewards and the
/// grand reward paid for scores, and the shop discounts it brings. The static part holds the
/// loaded events.
/// </summary>
public class EndlessSpecial
{
    /// <summary>A reward paid once the event's best score reaches Score: a shop item or currency.</summary>
    public class Reward
    {
        internal Reward(XmlNode node)
        {
            Id = XmlHelper.GetStringAttribute(node, "id");
            NameId = XmlHelper.GetStringAttribute(node, "nameId");
            Score = XmlHelper.GetIntAttribute(node, "score");
            Item = XmlHelper.GetStringAttribute(node, "item");
            Currency = XmlHelper.GetStringAttribute(node, "currency");
            Amount = Item.Length > 0 ? 0 : XmlHelper.GetIntAttribute(node, "amount");
        }

        public string Id { get; private set; }

        internal string NameId { get; private set; }

        internal int Score { get; private set; }

        internal string Item { get; private set; }

        internal string Currency { get; private set; }

        internal int Amount { get; private set; }

        public bool Obtained { get; set; }

        internal void Give()
        {
            if (Item.Length > 0)
            {
                InventoryShopItem item = Singleton.ShopConfig.items.Find(i => i.id == Item) as InventoryShopItem;
                item.Give();
            }
            else if (Currency == "hard")
            {
                Singleton.Player.AddHardCurrency(Amount, Player.CurrencySource.KillingSpree);
            }
            else
            {
                Singleton.Player.AddSoftCurrency(Amount, Player.CurrencySource.KillingSpree);
            }
        }
    }

    /// <summary>The event's window, in UTC.</summary>
    public class EventTiming
    {
        public DateTime Start;

        public DateTime End;
    }

    private const float ROW_HEIGHT = 20f;

    private static Utils.StoredList<EndlessSpecial> _events = new Utils.StoredList<EndlessSpecial>();

    private readonly string _id;

    private readonly List<Reward> _stepsRewards = new List<Reward>();

    private readonly Dictionary<string, int> _discounts = new Dictionary<string, int>();

    public static Utils.StoredList<EndlessSpecial> Events
    {
        get { return _events; }
    }

    public string NameId { get; private set; }

    public EventTiming Timing { get; private set; }

    public List<Reward> StepsRewards
    {
        get { return _stepsRewards; }
    }

    public Reward GrandReward { get; private set; }

    /// <summary>
    /// Reads the events; an entry of EndlessSpecialExtraEnds.xml with an event's id moves that
    /// event's end.
    /// </summary>
    public static void Load()
    {
        _events = new Utils.StoredList<EndlessSpecial>();
        XmlDocument doc = Utils.LoadDynamicContentXmlDocument("EndlessSpecial");
        XmlDocument extraEnds = Utils.LoadDynamicContentXmlDocument("EndlessSpecialExtraEnds");
        foreach (XmlNode node in doc.SelectNodes("endlessSpecial/event"))
        {
            EndlessSpecial specialEvent = new EndlessSpecial(node);
            XmlNode extraEnd = extraEnds.SelectSingleNode("extraEnds/extraEnd[@event='" + specialEvent._id + "']");
            if (extraEnd != null)
            {
                specialEvent.Timing.End = ParseUtc(XmlHelper.GetStringAttribute(extraEnd, "end"));
            }
            _events.Add(specialEvent);
        }
    }

    private EndlessSpecial(XmlNode node)
    {
        _id = XmlHelper.GetStringAttribute(node, "id");
        NameId = XmlHelper.GetStringAttribute(node, "nameId");
        XmlNode timing = XmlHelper.FindTag(node, "timing");
        Timing = new EventTiming();
        Timing.Start = ParseUtc(XmlHelper.GetStringAttribute(timing, "start"));
        Timing.End = ParseUtc(XmlHelper.GetStringAttribute(timing, "end"));
        foreach (XmlNode reward in node.SelectNodes("stepReward"))
        {
            _stepsRewards.Add(new Reward(reward));
        }
        GrandReward = new Reward(XmlHelper.FindTag(node, "grandReward"));
        foreach (XmlNode discount in node.SelectNodes("discount"))
        {
            _discounts[XmlHelper.GetStringAttribute(discount, "item")] = XmlHelper.GetIntAttribute(discount, "percent");
        }
    }

    public bool CanShow()
    {
        DateTime now = Utils.GetCurrentUTCDateTime();
        return now >= Timing.Start && now < Timing.End;
    }

    /// <summary>Cuts the price of each discounted shop item by its percent and puts it on sale.</summary>
    public void ApplyDiscounts()
    {
        foreach (ShopConfigItem configItem in Singleton.ShopConfig.items)
        {
            InventoryShopItem item = configItem as InventoryShopItem;
            int percent;
            if (item != null && _discounts.TryGetValue(item.id, out percent))
            {
                item.oldPrice = item.price;
                item.oldCurrency = item.currency;
                item.price = Mathf.RoundToInt(item.price * (100 - percent) / 100f);
                item.isOnSale = true;
            }
        }
    }

    /// <summary>Step rewards start unobtained (the caller applies the saved flags); the grand reward takes its saved flag.</summary>
    public void ResetRewards()
    {
        foreach (Reward reward in _stepsRewards)
        {
            reward.Obtained = false;
        }
        GrandReward.Obtained = EndLessMissionTemplateManager.IsRewardSavedObtained(GrandReward);
    }

    /// <summary>
    /// One text row per reward under parent ("Reward1", "Reward2"...): only those the last run
    /// obtained when lastRunOnly, the grand reward too when withGrand.
    /// </summary>
    public void ShowRewardsList(Transform parent, bool lastRunOnly, bool withGrand)
    {
        List<Reward> rewards = new List<Reward>(_stepsRewards);
        if (withGrand)
        {
            rewards.Add(GrandReward);
        }
        List<Reward> obtained = Singleton.MissionManager.EndLessManager.ObtainedRewards;
        int row = 0;
        foreach (Reward reward in rewards)
        {
            if (!lastRunOnly || obtained.Contains(reward))
            {
                AddRow(parent, "Reward" + (row + 1), Strings.GetString(reward.NameId), row);
                row++;
            }
        }
    }

    /// <summary>Rows "NextPrize" (the first step reward not obtained, when showNext) and "GrandPrize" under parent.</summary>
    public void ShowNextAndGrandPrizes(Transform parent, bool showNext)
    {
        int row = 0;
        Reward next = _stepsRewards.Find(r => !r.Obtained);
        if (showNext && next != null)
        {
            AddRow(parent, "NextPrize", Strings.GetStringFormat("Next prize at {0} points: {1}", next.Score, Strings.GetString(next.NameId)), row);
            row++;
        }
        AddRow(parent, "GrandPrize", Strings.GetStringFormat("Grand prize at {0} points: {1}", GrandReward.Score, Strings.GetString(GrandReward.NameId)), row);
    }

    private static void AddRow(Transform parent, string name, string text, int row)
    {
        GameObject rowObject = new GameObject(name);
        rowObject.transform.parent = parent;
        rowObject.transform.localPosition = new Vector3(0f, -ROW_HEIGHT * row, 0f);
        rowObject.AddComponent<SpriteText>().Text = text;
    }

    private static DateTime ParseUtc(string text)
    {
        return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
    }
}
