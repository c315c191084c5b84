/// <summary>The name the menus use for DailyBonus.</summary>
public class DailyBonusManager : DailyBonus
{
}
