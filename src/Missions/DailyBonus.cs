using System;
using System.Collections.Generic;
using System.Globalization;
using Zenmetor.Localization;

/// <summary>
/// The bonus of the first visit on each calendar day (local time): soft currency that grows with
/// each day in a row, up to five. The last bonus day and the run of days are saved.
/// </summary>
public class DailyBonus
{
    private const string LAST_DAY_KEY = "DailyBonus.LastDay";

    private const string DAYS_IN_ROW_KEY = "DailyBonus.DaysInRow";

    private const string DAY_FORMAT = "yyyy-MM-dd";

    private const int BONUS_PER_DAY = 100;

    private const int MAX_DAYS_IN_ROW = 5;

    private static DateTime _lastDay;

    private static int _daysInRow;

    private static DateTime _lastInformationScreenDay;

    public static void Init()
    {
        string lastDay = StorageHelper.ReadString(LAST_DAY_KEY, string.Empty);
        _lastDay = lastDay.Length > 0 ? DateTime.ParseExact(lastDay, DAY_FORMAT, CultureInfo.InvariantCulture) : DateTime.MinValue;
        _daysInRow = StorageHelper.ReadInt(DAYS_IN_ROW_KEY, 0);
        _lastInformationScreenDay = Utils.GetCurrentLocalDateTime().Date;
    }

    /// <summary>Null when today's bonus was given already; else gives it and returns its popup.</summary>
    public static List<PopupWindow> CheckToGetDailyBonus()
    {
        DateTime today = Utils.GetCurrentLocalDateTime().Date;
        if (_lastDay >= today)
        {
            return null;
        }
        _daysInRow = _lastDay == today.AddDays(-1) ? Math.Min(_daysInRow + 1, MAX_DAYS_IN_ROW) : 1;
        _lastDay = today;
        StorageManagerCached.WriteCached(LAST_DAY_KEY, today.ToString(DAY_FORMAT, CultureInfo.InvariantCulture));
        StorageManagerCached.WriteCached(DAYS_IN_ROW_KEY, _daysInRow);
        int bonus = BONUS_PER_DAY * _daysInRow;
        Singleton.Player.AddSoftCurrency(bonus, Player.CurrencySource.DailyBonus);
        List<PopupWindow> popups = new List<PopupWindow>();
        popups.Add(PopupsManager.CreateOKPopupWindow(Strings.GetString("Daily Bonus"), Strings.GetStringFormat("Day {0} in a row: you received {1} Credits", _daysInRow, bonus), null, false));
        return popups;
    }

    /// <summary>A day that begins while the menus stay open gives its bonus when the hub shows next.</summary>
    public static void CheckNewDayForInformationScreen()
    {
        DateTime today = Utils.GetCurrentLocalDateTime().Date;
        if (today > _lastInformationScreenDay)
        {
            _lastInformationScreenDay = today;
            CheckToGetDailyBonus();
        }
    }
}
